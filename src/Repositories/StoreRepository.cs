/*
 * Reads and writes store records through an EF Core context, loading each store's branch and ward,
 * or its categories and products, with it. All queries go straight to the context's Stores set,
 * while inserts and updates go through the injected generic repositories for stores and branch
 * stores. Removal is a soft delete: a flag is set or cleared, the public queries filter on it, and
 * the admin queries don't. Update, delete and reactivate return false when the store id matches
 * nothing, and every write method returns false on any exception instead of throwing.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repository.Repository;
using Repostory.DbContexts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Repositories
{
    public class StoreRepository
    {
        private readonly IRepository<DtoStore> _repositoryStore;
        private readonly IRepository<DtoBranchStore> _repositoryBranchStore;
        /// <summary>
        /// Used for every read, including loading the entity that the update methods then change
        /// and pass to the store repository.
        /// </summary>
        private readonly ShopeeContext _dbContext;
        public StoreRepository(IRepository<DtoStore> repositoryStore, ShopeeContext dbContext, IRepository<DtoBranchStore> repositoryBranchStore)
        {
            _repositoryStore = repositoryStore;
            _dbContext = dbContext;
            _repositoryBranchStore = repositoryBranchStore;
        }
        /// <summary>
        /// Soft-deleted stores are left out. Branch and ward are loaded in the same query, and an
        /// empty list is returned when nothing matches.
        /// </summary>
        public List<DtoStore> GetAllStores()
        {
            var store = _dbContext.Stores
                .Where(s => !s.IsDeleted)
                .Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            return store;
        }
        // chi admin moi truy cap duoc
        public List<DtoStore> GetAllStoresByAdmin(bool? sort)
        {
            List<DtoStore> stores = new List<DtoStore>();
            // Unlike GetAllStores there is no IsDeleted filter, so soft-deleted stores appear too;
            // a null sort adds no OrderBy, so row order is whatever the database returns.
            if (sort == null)
            {
                stores = _dbContext.Stores.Select(s => s)
                .Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            }
            else
            {
                // sort = true => sap xep theo ngay tao cu nhat
                // sort = false => sap xep tao moi nhat
                stores = sort == true ?
                    _dbContext.Stores.OrderBy(s => s.CreatedTime).Include(x => x.BranchStore).Include(x => x.Ward).ToList()
                    : _dbContext.Stores.OrderByDescending(s => s.CreatedTime).Include(x => x.BranchStore).Include(x => x.Ward).ToList();
            }
            return stores;
        }
        /// <summary>
        /// Matches by id without an IsDeleted check, so a soft-deleted store is still returned;
        /// null when no row matches. The filtered includes keep only non-deleted categories and,
        /// inside them, non-deleted products, and BranchStore.Stores loads the other stores of the
        /// same branch. Ward is not loaded here.
        /// </summary>
        public DtoStore GetStoreById(string id)
        {
            var store = _dbContext.Stores.Where(s => s.Id == id)
                .Include(x => x.BranchStore)
                .ThenInclude(x => x.Stores)
                .Include(x => x.CategoryProducts.Where(ca => !ca.IsDeleted))
                .ThenInclude(e => e.Products.Where(pro => !pro.IsDeleted))
                .FirstOrDefault();
            return store;
        }
        public List<DtoStore> GetStoresInConsumpTypes(List<string> idConsumpTypes)
        {
            // Contains becomes an IN test, so an empty id list matches no stores.
            var stores = _dbContext.Stores.Where(s => !s.IsDeleted && idConsumpTypes.Contains(s.IdConsumpType))
                .Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            return stores;
        }
        public List<DtoStore> GetStoresInDistricts(List<string> idDistricts)
        {
            // The inner join on ward drops any store whose IdWard has no matching ward row, even
            // if its district would match.
            var stores = (from s in _dbContext.Stores
                          join w in _dbContext.Wards on s.IdWard equals w.Id
                          where !s.IsDeleted && (idDistricts.Contains(w.IdDistrict))
                          select s).Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            return stores;
        }
        public List<DtoStore> GetStoresInDistrictsAndConsumpTypes(List<string> idConsumpTypes, List<string> idDistricts)
        {
            // The filter is OR, not AND: a store matches if its ward's district is listed or its
            // consump type is listed. For example, idDistricts = [D1] and idConsumpTypes = []
            // returns every non-deleted store in D1, and two empty lists return nothing.
            var stores = (from s in _dbContext.Stores
                          join w in _dbContext.Wards on s.IdWard equals w.Id
                          where !s.IsDeleted && (idDistricts.Contains(w.IdDistrict) || idConsumpTypes.Contains(s.IdConsumpType))
                          select s).Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            return stores;
        }

        public List<DtoStore> GetStoresInDistrictsAndConsumpTypesByAdmin(List<string> idConsumpTypes, List<string> idDistricts, bool? sort)
        {
            List<DtoStore> stores = new List<DtoStore>();
            // Same OR filter and ward join as the public version, but soft-deleted stores are
            // included; a null sort leaves the order unspecified.
            if (sort == null)
            {
                stores = (from s in _dbContext.Stores
                          join w in _dbContext.Wards on s.IdWard equals w.Id
                          where (idDistricts.Contains(w.IdDistrict) || idConsumpTypes.Contains(s.IdConsumpType))
                          select s).Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            }
            else
            {
                // Ordering by CreatedTime happens before the includes, which only add related data
                // and do not change the order.
                stores = sort == true ?
                    (from s in _dbContext.Stores
                     join w in _dbContext.Wards on s.IdWard equals w.Id
                     where (idDistricts.Contains(w.IdDistrict) || idConsumpTypes.Contains(s.IdConsumpType))
                     select s).OrderBy(s => s.CreatedTime).Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList()
                    : (from s in _dbContext.Stores
                       join w in _dbContext.Wards on s.IdWard equals w.Id
                       where (idDistricts.Contains(w.IdDistrict) || idConsumpTypes.Contains(s.IdConsumpType))
                       select s).OrderByDescending(s => s.CreatedTime).Include(x => x.BranchStore)
                .Include(x => x.Ward).ToList();
            }
            return stores;
        }
        /// <summary>
        /// Name, hours, address, deal fields, collection, consump type and ward are always
        /// overwritten, even with null, while image and branch keep their current values when the
        /// argument is null or empty. The audit fields record local time and the fixed user
        /// "Admin".
        /// </summary>
        public bool UpdateStore(string id, string name, string image, TimeSpan openTime, TimeSpan closeTime,
            string address, bool isDeal, string tagDeals, string idBranchStore, string idCollection, string idConsumpType, string idWard)
        {
            try
            {
                var store = _dbContext.Stores.Where(s => s.Id == id).FirstOrDefault();
                if (store == null) return false;
                store.Name = name;
                if (!string.IsNullOrEmpty(image))
                {
                    store.Image = image;
                }
                store.OpenTime = openTime;
                store.CloseTime = closeTime;
                store.Address = address;
                store.IsDeal = isDeal;
                store.TagDeals = tagDeals;
                if (!string.IsNullOrEmpty(idBranchStore))
                {
                    store.IdBranchStore = idBranchStore;
                }
                store.IdCollection = idCollection;
                store.IdConsumpType = idConsumpType;
                store.IdWard = idWard;
                store.UpdatedTime = DateTime.Now;
                store.UpdateddBy = "Admin";
                _repositoryStore.Update(store);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Creation order matters: with no branch id, a new branch carrying the store's name and
        /// image is inserted first, and its Id is then read so the store links to it. The store
        /// itself is created without audit fields or an explicit IsDeleted value.
        /// </summary>
        public bool CreateStore(string name, string image, TimeSpan openTime, TimeSpan closeTime, string address, bool isDeal, string tagDeals, string idBranchStore, string idCollection,
            string idConsumpType, string idWard)
        {
            try
            {
                if (string.IsNullOrEmpty(idBranchStore))
                {
                    var branchNew = new DtoBranchStore()
                    {
                        Image = image,
                        Name = name,
                        IsDeleted = false
                    };
                    _repositoryBranchStore.Insert(branchNew);
                    idBranchStore = branchNew.Id;
                }
                var storeNew = new DtoStore()
                {
                    Name = name,
                    Image = image,
                    OpenTime = openTime,
                    CloseTime = closeTime,
                    Address = address,
                    IsDeal = isDeal,
                    TagDeals = tagDeals,
                    IdBranchStore = idBranchStore,
                    IdCollection = idCollection,
                    IdConsumpType = idConsumpType,
                    IdWard = idWard
                };

                _repositoryStore.Insert(storeNew);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The row is kept and only flagged, so GetAllStores and the public filters stop returning
        /// it, while the admin queries and GetStoreById still do. Deleting an already deleted store
        /// returns true again.
        /// </summary>
        public bool DeleteStore(string idStore)
        {
            try
            {
                var store = _dbContext.Stores.Where(s => s.Id == idStore).FirstOrDefault();
                if (store == null) return false;
                store.IsDeleted = true;
                store.UpdatedTime = DateTime.Now;
                store.UpdateddBy = "Admin";
                _repositoryStore.Update(store);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Reverses DeleteStore by clearing the flag, so the store shows up in the public queries
        /// again; it also returns true for a store that was never deleted.
        /// </summary>
        public bool ActiveStore(string idStore)
        {
            try
            {
                var store = _dbContext.Stores.Where(s => s.Id == idStore).FirstOrDefault();
                if (store == null) return false;
                store.IsDeleted = false;
                store.UpdatedTime = DateTime.Now;
                store.UpdateddBy = "Admin";
                _repositoryStore.Update(store);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
