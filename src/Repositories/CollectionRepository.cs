/*
 * Reads and edits collections and the stores linked to each of them. Reads query ShopeeContext
 * directly and use GroupJoin to attach every store whose IdCollection equals the collection's Id.
 * Writes find the entity through the context and then pass it to the generic repository's Update
 * or Insert. Deletion is soft: the IsDeleted flag is flipped by DeleteCollection and
 * ActiveCollection. Each write method catches every exception and returns false instead of
 * throwing.
 */
using DAL.Dtos;
using Repostory.DbContexts;
using Repository.Repository;

namespace Repository.Repositories
{
    public class CollectionRepository
    {
        /// <summary>
        /// Used only for writes (Insert and Update); every read goes through _dbContext.
        /// </summary>
        private readonly IRepository<DtoCollection> _repositoryCollection;
        private readonly ShopeeContext _dbContext;
        public CollectionRepository(IRepository<DtoCollection> repositoryCollection , ShopeeContext db)
        {
            _repositoryCollection = repositoryCollection;
            _dbContext = db;
        }

        /// <summary>
        /// Returns the collections of one category that are not soft-deleted, with audit fields and
        /// IsDeleted copied. GroupJoin gives a collection with no matching stores an empty Stores
        /// list rather than dropping it. The stores themselves are not filtered by any flag.
        /// </summary>
        public List<DtoCollection> GetAllCollectionsByCategoryConsumpType(string idCategoryConsumpType)
        {
            return _dbContext.Collections
            .Where(c => c.IdCategoryConsumpType == idCategoryConsumpType && !c.IsDeleted)
            .GroupJoin(
                _dbContext.Stores,
                c => c.Id,                // Khóa từ Collections
                s => s.IdCollection,      // Khóa từ Stores
                (c, stores) => new DtoCollection
                {
                    Title = c.Title,
                    Id = c.Id,
                    Stores = stores.ToList(), // Liên kết các cửa hàng
                    Description = c.Description,
                    Image = c.Image,
                    IdCategoryConsumpType = c.IdCategoryConsumpType,
                    CategoryConsumpType = c.CategoryConsumpType,
                    CreatedBy = c.CreatedBy,
                    UpdateddBy = c.UpdateddBy,
                    CreatedTime = c.CreatedTime ,
                    UpdatedTime = c.UpdatedTime,
                    IsDeleted = c.IsDeleted
                })
            .ToList();
        }
        /// <summary>
        /// Same query and projection as GetAllCollectionsByCategoryConsumpType, except the
        /// IsDeleted filter is gone, so soft-deleted rows appear and can be passed to
        /// ActiveCollection.
        /// </summary>
        public List<DtoCollection> GetAllCollectionsByCategoryConsumpTypeAdmin(string idCategoryConsumpType)
        {
            return _dbContext.Collections
            .Where(c => c.IdCategoryConsumpType == idCategoryConsumpType)
            .GroupJoin(
                _dbContext.Stores,
                c => c.Id,                // Khóa từ Collections
                s => s.IdCollection,      // Khóa từ Stores
                (c, stores) => new DtoCollection
                {
                    Title = c.Title,
                    Id = c.Id,
                    Stores = stores.ToList(), // Liên kết các cửa hàng
                    Description = c.Description,
                    Image = c.Image,
                    IdCategoryConsumpType = c.IdCategoryConsumpType,
                    CategoryConsumpType = c.CategoryConsumpType,
                    CreatedBy = c.CreatedBy,
                    UpdateddBy = c.UpdateddBy,
                    CreatedTime = c.CreatedTime,
                    UpdatedTime = c.UpdatedTime,
                    IsDeleted = c.IsDeleted
                })
            .ToList();
        }

        /// <summary>
        /// Unlike the category queries, this projection copies no CreatedBy, UpdateddBy, times or
        /// IsDeleted. Those fields keep DtoCollection's defaults in the returned objects.
        /// </summary>
        public List<DtoCollection> GetAllCollections()
        {
            var data = _dbContext.Collections
            .Where(c => !c.IsDeleted)
            .GroupJoin(
                _dbContext.Stores,
                c => c.Id,  // Khóa từ Collections
                s => s.IdCollection,  // Khóa từ Stores
                (c, stores) => new DtoCollection
                {
                    Title = c.Title,
                    Id = c.Id,
                    Stores = stores.ToList(),  // Liên kết các cửa hàng
                    Description = c.Description,
                    Image = c.Image,
                    IdCategoryConsumpType = c.IdCategoryConsumpType,
                    CategoryConsumpType = c.CategoryConsumpType
                })
            .ToList();

            return data;
        }

        /// <summary>
        /// Returns null when the id does not exist or the row is soft-deleted, so callers must
        /// check for null. The projection is the reduced one from GetAllCollections.
        /// </summary>
        public DtoCollection GetCollectionById(string idCollection)
        {
            var data = _dbContext.Collections
                .Where(c => !c.IsDeleted && c.Id == idCollection)
                .GroupJoin(
                    _dbContext.Stores,
                    c => c.Id,  // Khóa từ Collections
                    s => s.IdCollection,  // Khóa từ Stores
                    (c, stores) => new DtoCollection
                    {
                        Title = c.Title,
                        Id = c.Id,
                        Stores = stores.ToList(),  // Liên kết các cửa hàng
                        Description = c.Description,
                        Image = c.Image,
                        IdCategoryConsumpType = c.IdCategoryConsumpType,
                        CategoryConsumpType = c.CategoryConsumpType
                    })
                .FirstOrDefault();

            return data;
        }
        /// <summary>
        /// Soft delete: the row stays and only IsDeleted is set. Returns false if the id is not
        /// found or Update throws. An already deleted row still returns true, and its UpdatedTime
        /// is refreshed.
        /// </summary>
        public bool DeleteCollection(string idCollection)
        {
            try
            {
                // The lookup ignores IsDeleted, so deleted rows are found as well.
                var collectionToUpdate = _dbContext.Collections.Where(c => c.Id == idCollection).FirstOrDefault();
                if(collectionToUpdate == null)
                {
                    return false;
                }
                collectionToUpdate.IsDeleted = true;
                collectionToUpdate.UpdatedTime = DateTime.Now;
                // The audit user is always the fixed string "Admin", whoever calls.
                collectionToUpdate.UpdateddBy = "Admin";
                _repositoryCollection.Update(collectionToUpdate);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Title, description and category are always overwritten, even with null or empty values.
        /// Returns false for an unknown id or a failed Update.
        /// </summary>
        public bool UpdateCollection(string id, string title, string description, string image, string idCategoryConsumptype)
        {
            try
            {
                var collectionToUpdate = _dbContext.Collections.Where(c => c.Id == id).FirstOrDefault();
                if (collectionToUpdate == null)
                {
                    return false;
                }
                collectionToUpdate.Title = title;
                collectionToUpdate.Description = description;
                // An empty or null image keeps the stored one. For example, editing only the title
                // with image "" leaves the old picture in place.
                if (!string.IsNullOrEmpty(image)) {
                    collectionToUpdate.Image = image;
                }
                collectionToUpdate.IdCategoryConsumpType = idCategoryConsumptype;
                collectionToUpdate.UpdatedTime = DateTime.Now;
                collectionToUpdate.UpdateddBy = "Admin";
                _repositoryCollection.Update(collectionToUpdate);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only the four given fields are set. Id, IsDeleted and the audit fields keep
        /// DtoCollection's defaults unless Insert sets them. The method returns true whenever
        /// Insert does not throw.
        /// </summary>
        public bool CreateCollection(string title, string description, string image, string idCategoryConsumptype)
        {
            try
            {
                var newCollection = new DtoCollection()
                {
                    Title = title,
                    Description = description,
                    Image = image,
                    IdCategoryConsumpType = idCategoryConsumptype
                };
                _repositoryCollection.Insert(newCollection );

                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Inverse of DeleteCollection: it clears IsDeleted and stamps the time and "Admin". It
        /// runs on any row with that id, active or not.
        /// </summary>
        public bool ActiveCollection(string idCollection)
        {
            try
            {
                var collectionToUpdate = _dbContext.Collections.Where(c => c.Id == idCollection).FirstOrDefault();
                if (collectionToUpdate == null)
                {
                    return false;
                }
                collectionToUpdate.IsDeleted = false;
                collectionToUpdate.UpdatedTime = DateTime.Now;
                collectionToUpdate.UpdateddBy = "Admin";
                _repositoryCollection.Update(collectionToUpdate);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
