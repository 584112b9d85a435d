/*
 * Manages category consumption types that belong to a city. Creation stores a title with its city
 * id, and listing returns a city's non-deleted categories with their ConsumpTypes. Updates and
 * deletes first find the row by id through the shared ShopeeContext, then write it back through
 * the injected IRepository. Deletion only sets IsDeleted and stamps the audit fields. Create,
 * update and delete return false on an unknown id or any exception instead of throwing.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repository.Repository;
using Repostory.DbContexts;
namespace Repository.Repositories
{
    public class CategoryConsumpTypeRepository
    {
        private readonly ShopeeContext _dbContext;

        private readonly IRepository<DtoCategoryConsumpType> _repositoryCategoryConsumpType;

        public CategoryConsumpTypeRepository(IRepository<DtoCategoryConsumpType> repositoryCategoryConsumpType, ShopeeContext db)
        {
            _repositoryCategoryConsumpType = repositoryCategoryConsumpType;
            _dbContext = db;
        }
        public bool CreateCategoryConsumpType(string title, string idCity)
        {
            try
            {
                DtoCategoryConsumpType dtoCategoryConsumpType = new DtoCategoryConsumpType()
                {
                    Title = title,
                    IdCity = idCity
                };
                _repositoryCategoryConsumpType.Insert(dtoCategoryConsumpType);
                return true;
            }
            catch
            {
                // Any insert failure is reported only as false, and the cause is discarded.
                return false;

            }
        }
        public bool DeleteCategoryConsumpType(string idCategoryConsumpType)
        {
            try
            {
                // No IsDeleted filter here, so deleting an already deleted row succeeds again and
                // refreshes its audit time.
                var dataCategory = _dbContext.CategoryConsumpTypes.Where(c => c.Id == idCategoryConsumpType).FirstOrDefault();
                if (dataCategory == null)
                {
                    return false;
                }
                dataCategory.IsDeleted = true;
                dataCategory.UpdatedTime = DateTime.Now;
                dataCategory.UpdateddBy = "Admin";
                _repositoryCategoryConsumpType.Update(dataCategory);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public List<DtoCategoryConsumpType> GetCategoryConsumpTypesByCity(string idCity)
        {
            return _dbContext.CategoryConsumpTypes.Where(c => c.IdCity == idCity && !c.IsDeleted).Include(x => x.ConsumpTypes).ToList();
        }
        public DtoCategoryConsumpType GetCategoryConsumpType(string id)
        {
            // Goes through the repository's Get, which in the Repository<T> shown matches on Id
            // with SingleOrDefault and no IsDeleted check, so a soft-deleted category is still
            // returned.
            return _repositoryCategoryConsumpType.Get(id);
        }
        public bool UpdateCategoryConsumpType(string id, string title, string idCity)
        {
            try
            {
                var dataCategory = _dbContext.CategoryConsumpTypes.Where(c => c.Id == id).FirstOrDefault();
                if (dataCategory == null)
                {
                    return false;
                }
                dataCategory.Title = title;
                // This also moves the category to the given city; passing the current city id
                // keeps it where it is.
                dataCategory.IdCity = idCity;
                dataCategory.UpdatedTime = DateTime.Now;
                dataCategory.UpdateddBy = "Admin";
                _repositoryCategoryConsumpType.Update(dataCategory);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
