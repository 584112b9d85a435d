/*
 * Handles products: it lists the active ones in a category, fetches one by id, creates and edits
 * them, and sets or clears their IsDeleted flag. Queries by id or category read the
 * ShopeeContext's Products set directly, while Insert, Update and Get go through the injected
 * generic repository. Each write method returns false when the id matches no product or an
 * exception is thrown, and true otherwise.
 */
using DAL.Dtos;
using Repository.Repository;
using Repostory.DbContexts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Repositories
{
    public class ProductRepositoy
    {
        private readonly IRepository<DtoProduct> _repositoryProduct;
        private readonly ShopeeContext _dbContext;

        public ProductRepositoy(IRepository<DtoProduct> repositoryProduct, ShopeeContext db)
        {
            _repositoryProduct = repositoryProduct;
            _dbContext = db;
        }
        public List<DtoProduct> GetProductsByCategory(string idCategory)
        {
            // Leaves out soft-deleted products. A product hidden by DeleteProduct appears here
            // again after ActiveProduct.
            return _dbContext.Products.Where(p => p.IdCategoryProduct == idCategory && !p.IsDeleted).ToList();
        }
        public DtoProduct GetProductById(string id)
        {
            // Delegates to the repository, with no IsDeleted condition of its own.
            return _repositoryProduct.Get(id);
        }

        public bool DeleteProduct(string idProduct)
        {
            try
            {
                // The lookup does not filter on IsDeleted, so deleting the same product twice
                // returns true both times and refreshes its audit fields.
                var dtoProduct = _dbContext.Products.Where(p => p.Id == idProduct).FirstOrDefault();
                if (dtoProduct == null)
                {
                    return false;
                }

                dtoProduct.IsDeleted = true;
                dtoProduct.UpdatedTime = DateTime.Now;
                dtoProduct.UpdateddBy = "Admin";
                _repositoryProduct.Update(dtoProduct);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool UpdateProduct(string id, string name, string description, string image, float price, string idCategoryProduct)
        {
            try
            {
                var dtoProduct = _dbContext.Products.Where(p => p.Id ==id).FirstOrDefault();
                if (dtoProduct == null)
                {
                    return false;
                }


                dtoProduct.Name = name;
                dtoProduct.Description = description;
                // A null or empty image keeps the stored one, so an edit can leave the picture
                // unchanged. Name, description, price and category are overwritten whatever is
                // passed.
                if (!string.IsNullOrEmpty(image))
                {
                    dtoProduct.Image = image;
                }

                dtoProduct.Price = price;
                dtoProduct.IdCategoryProduct = idCategoryProduct;
                dtoProduct.UpdatedTime= DateTime.Now;
                dtoProduct.UpdateddBy = "Admin";
                _repositoryProduct.Update( dtoProduct );

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CreateProduct(string name, string description, string image, float price, string idCategoryProduct)
        {
            try
            {
                // Only these five fields are set, so IsDeleted and the audit fields keep their
                // defaults.
                var dtoProduct = new DtoProduct()
                {
                    Name = name,
                    Description = description,
                    Image = image,
                    Price = price,
                    IdCategoryProduct = idCategoryProduct
                };
                _repositoryProduct.Insert(dtoProduct);
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Undoes DeleteProduct by clearing IsDeleted, with the same id lookup, the same false
        /// result for a missing id and the same "Admin" audit stamping.
        /// </summary>
        public bool ActiveProduct(string idProduct)
        {
            try
            {
                var dtoProduct = _dbContext.Products.Where(p => p.Id == idProduct).FirstOrDefault();
                if (dtoProduct == null)
                {
                    return false;
                }

                dtoProduct.IsDeleted = false;
                dtoProduct.UpdatedTime = DateTime.Now;  
                dtoProduct.UpdateddBy = "Admin";
                _repositoryProduct.Update(dtoProduct);

                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
