/*
 * Creates carts, lists them by user or by store, and changes a cart's status. Queries use the
 * shared ShopeeContext and writes use the injected IRepository<DtoCart>. Unlike the other
 * repositories here, these methods do not turn failures into false; every exception is rethrown to
 * the caller.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repository.Repository;
using Repostory.DbContexts;
namespace Repository.Repositories
{
    public class CartRepository
    {
        private readonly IRepository<DtoCart> _repositoryCart;
        private readonly ShopeeContext _dbContext;
        public CartRepository(IRepository<DtoCart> repositoryCart, ShopeeContext dbContext)
        {
            _repositoryCart = repositoryCart;
            _dbContext = dbContext;
        }
        public DtoCart InsertCart(string idStore, string idUser, string address, int status, double totalPrice, string phoneNumber, string paymentType)
        {
            try
            {
                // The ordering user is recorded as both creator and last updater of the new cart,
                // rather than a fixed audit name.
                var cart = new DtoCart()
                {
                    IdStore = idStore,
                    UserId = idUser,                    
                    DeliveryAddress = address,    
                    Status = status,
                    TotalPrice = totalPrice,
                    PhoneNumber = phoneNumber,                                       
                    CreatedBy = idUser,
                    PaymentType = paymentType,
                    UpdateddBy = idUser                    
                };
                // Returns whatever the repository's Insert returns; with the Repository<T> shown,
                // that is the same instance after it has been saved.
                return _repositoryCart.Insert(cart);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public List<DtoCart> GetCarts(string idUser)
        {
            try
            {
                // Soft-deleted carts are excluded, and DetailCarts and Store are eager-loaded so
                // callers can read the cart lines and the store without further queries.
                return _dbContext.Carts.Where(c => c.UserId == idUser && !c.IsDeleted).Include(x=>x.DetailCarts).Include(x=> x.Store).ToList();
            }catch (Exception ex) { throw ex; }
        }
        public List<DtoCart> GetCartsByStore(string idStore)
        {
            try
            {
                return _dbContext.Carts.Where(c => c.IdStore == idStore && !c.IsDeleted).Include(x => x.DetailCarts).Include(x => x.Store).ToList();
            }
            catch (Exception ex) { throw ex; }
        }
        public void UpdateCart(string id, int status)
        {
            try
            {
                // A missing or soft-deleted id leaves data null, so the next line throws and the
                // exception reaches the caller; only Status changes, and no audit fields are
                // stamped.
                var data = _dbContext.Carts.Where(c => c.Id == id && !c.IsDeleted).FirstOrDefault();
                data.Status = status;
                _repositoryCart.Update(data);
            }
            catch (Exception ex ){ throw ex; }

        }
    }
}
