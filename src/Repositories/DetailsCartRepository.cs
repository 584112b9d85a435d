/*
 * Adds one line to a cart through the generic repository. The given user id is written as both the
 * creator and the last updater.
 */
using DAL.Dtos;
using Repository.Repository;
using Repostory.DbContexts;

namespace Repository.Repositories
{
    public class DetailsCartRepository
    {
        private readonly ShopeeContext _dbContext;
        private readonly IRepository<DtoDetailCart> _repositoryDetailsCart;

        public DetailsCartRepository(IRepository<DtoDetailCart> repositoryDetailsCart, ShopeeContext dbContext)
        {
            _repositoryDetailsCart = repositoryDetailsCart;
            _dbContext = dbContext;
        }
        /// <summary>
        /// Price and quantity are passed through as given, including zero or negative values.
        /// Exceptions from Insert reach the caller.
        /// </summary>
        public void InsertDetailCart(string idCart, string idProduct, double price, int quantity, string idUser)
        {
            DtoDetailCart dtoDetailCart = new DtoDetailCart
            {
                IdCart = idCart,
                IdProduct = idProduct,
                Price = price,
                Quantity = quantity,
                CreatedBy = idUser,
                UpdateddBy = idUser
            };
            _repositoryDetailsCart.Insert(dtoDetailCart);
        }
    }
}
