/*
 * Handles product categories owned by a store. Reads query the shared ShopeeContext and drop
 * soft-deleted rows, while create, update and delete write through the injected
 * IRepository<DtoCategoryProduct>. Update and delete fetch the row by id first and return false
 * when it is missing; any exception is also turned into false. Deletion is soft: it sets IsDeleted
 * and the audit fields.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repository.Repository;
using Repostory.DbContexts;

namespace Repository.Repositories
{
    public class CategoryProductRepository
    {
        private readonly IRepository<DtoCategoryProduct> _repositoryCategoryProduct;
        private readonly ShopeeContext _dbContext;
        public CategoryProductRepository(IRepository<DtoCategoryProduct> repositoryCategoryProduct, ShopeeContext db)
        {
            _repositoryCategoryProduct = repositoryCategoryProduct;
            _dbContext = db;
        }
        public List<DtoCategoryProduct> GetAllCategoriesProductByStore(string idStore)
        {
            // Only this per-store listing eager-loads Products; GetAllCategoriesProduct returns
            // the categories of every store without them.
            return _dbContext.CategoryProducts.Where(c => c.IdStore == idStore && !c.IsDeleted).Include(x => x.Products).ToList();
        }
        public List<DtoCategoryProduct> GetAllCategoriesProduct()
        {
            return _dbContext.CategoryProducts.Where(c => !c.IsDeleted).ToList();
        }
        public DtoCategoryProduct GetCategoryProduct(string id)
        {
            // A soft-deleted category yields null here, the same as an unknown id.
            return _dbContext.CategoryProducts.Where(c => !c.IsDeleted && c.Id == id).FirstOrDefault();

        }
        
        public bool CreateCategoryProduct(string title, string idStore)
        {
            try
            {
                DtoCategoryProduct dtoCategoryProduct = new DtoCategoryProduct()
                {
                    Title = title,
                    IdStore = idStore
                };
                _repositoryCategoryProduct.Insert(dtoCategoryProduct);
                return true;
            }
            catch
            {
                return false;

            }
        }
        public bool UpdateCategoryProduct(string id, string title, string idStore)
        {
            try
            {
                // Found without the IsDeleted filter, so a soft-deleted category can still be
                // renamed or reassigned to another store.
                var dataCategory = _dbContext.CategoryProducts.Where(c => c.Id == id).FirstOrDefault();
                if (dataCategory == null)
                {
                    return false;
                }
                dataCategory.Title = title;
                // Reassigning IdStore moves the category out of one store's listing and into the
                // other's.
                dataCategory.IdStore = idStore;
                dataCategory.UpdatedTime = DateTime.Now;
                dataCategory.UpdateddBy = "Admin";
                _repositoryCategoryProduct.Update(dataCategory);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool DeleteCategoryProduct(string id)
        {
            try
            {
                var dataCategory = _dbContext.CategoryProducts.Where(c => c.Id == id).FirstOrDefault();
                if (dataCategory == null)
                {
                    return false;
                }
                // The row remains in the table but drops out of the reads above, because they all
                // filter on IsDeleted.
                dataCategory.IsDeleted = true;
                dataCategory.UpdatedTime = DateTime.Now;
                dataCategory.UpdateddBy = "Admin";
                _repositoryCategoryProduct.Update(dataCategory);
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
