/*
 * Manages branch store records. Reads and id lookups query the shared ShopeeContext directly and
 * eager-load each branch's Stores, while writes go through the injected
 * IRepository<DtoBranchStore>. Deletion is a soft delete that sets IsDeleted, and
 * ActiveBranchStore clears the flag again, so a row can move back and forth between the two
 * states. The write methods report an unknown id or any exception as false instead of throwing.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repository.Repository;
using Repostory.DbContexts;
namespace Repository.Repositories
{
    public class BranchStoreRepository
    {
        private readonly IRepository<DtoBranchStore> _repositoryBranchStore;
        private readonly ShopeeContext _dbContext;
        public BranchStoreRepository(IRepository<DtoBranchStore> repositoryBranchStore, ShopeeContext dbContext)
        {
            _repositoryBranchStore = repositoryBranchStore;
            _dbContext = dbContext;
        }
        public List<DtoBranchStore> GetAllBranchStores()
        {
            // Applies no IsDeleted filter, so soft-deleted branches are listed together with
            // active ones, each with its Stores loaded.
            return _dbContext.BranchStores.Select(b => b).Include(x=>x.Stores).ToList();
        }
        public DtoBranchStore GetBranchStoreById(string id)
        {
            // Unlike the list call, this hides soft-deleted branches: an id whose row has
            // IsDeleted set yields null, the same as an unknown id.
            return _dbContext.BranchStores.Where(b => !b.IsDeleted && b.Id == id).Include(x => x.Stores).FirstOrDefault();
        }
        public bool CreateBranchStore(string name, string image)
        {
            try
            {
                DtoBranchStore dtoBranchStore = new DtoBranchStore()
                {
                    Name = name,
                    Image = image
                };
                _repositoryBranchStore.Insert(dtoBranchStore);
                return true;
            }
            catch
            {
                // Any failure from the insert, including a save error, is reported only as false,
                // and the cause is discarded.
                return false;

            }
        }
        public bool UpdateBranchStore(string id, string name, string image)
        {
            try
            {
                // Looks up by id without the IsDeleted filter, so a soft-deleted branch can still
                // be edited.
                var data = _dbContext.BranchStores.Where(b => b.Id == id).FirstOrDefault();
                if (data == null)
                {
                    return false;
                }
                else
                {
                    data.Name = name;
                    // A null or empty image keeps the stored one, so calling with image "" changes
                    // only the name; name is always overwritten, even with null.
                    if (!string.IsNullOrEmpty(image))
                    {
                        data.Image = image;
                    }
                    data.UpdatedTime = DateTime.Now;
                    data.UpdateddBy = "Admin";
                    _repositoryBranchStore.Update(data);
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        public bool DeleteBranchStore(string id)
        {
            try
            {
                var data = _dbContext.BranchStores.Where(c => c.Id == id).FirstOrDefault();
                if (data == null)
                {
                    return false;
                }
                // Soft delete: the row stays in the table and only the flag and audit fields
                // change.
                data.IsDeleted = true;
                data.UpdatedTime = DateTime.Now;
                data.UpdateddBy = "Admin";
                _repositoryBranchStore.Update(data);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool ActiveBranchStore(string id)
        {
            try
            {
                // This lookup must not filter on IsDeleted, because the rows this method restores
                // are exactly the soft-deleted ones.
                var data = _dbContext.BranchStores.Where(c => c.Id == id).FirstOrDefault();
                if (data == null)
                {
                    return false;
                }
                data.IsDeleted = false;
                data.UpdatedTime = DateTime.Now;
                data.UpdateddBy = "Admin";
                _repositoryBranchStore.Update(data);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
