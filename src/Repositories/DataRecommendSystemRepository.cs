/*
 * Keeps one purchase tally for each store and product pair, folding repeated inserts into that
 * row, and reads every tally of a store. Each insert is saved to ShopeeContext at once.
 */
using DAL.Dtos;
using Microsoft.EntityFrameworkCore;
using Repostory.DbContexts;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Repositories
{
    public class DataRecommendSystemRepository
    {
        private readonly ShopeeContext _dbContext;

        public DataRecommendSystemRepository(ShopeeContext dbContext)
        {
            _dbContext = dbContext;
        }

        public void InsertData(DtoDataRecommendationSystem dtoDataRecommendationSystem)
        {
            // IdStore and IdProduct together identify a row. For example, a stored count of 3 plus
            // an incoming 2 becomes 5, and the incoming object itself is not added.
            var existingRecord = _dbContext.Recommends
                .FirstOrDefault(x => x.IdStore == dtoDataRecommendationSystem.IdStore && x.IdProduct == dtoDataRecommendationSystem.IdProduct);

            if (existingRecord == null)
            {   
                _dbContext.Recommends.Add(dtoDataRecommendationSystem);
            }
            else
            {
                existingRecord.PurchaseCount += dtoDataRecommendationSystem.PurchaseCount;
                _dbContext.Recommends.Attach(existingRecord);
                _dbContext.Recommends.Entry(existingRecord).State = EntityState.Modified;
            }

            // Saves either the new row or the increased count before returning. Exceptions are not
            // caught here.
            _dbContext.SaveChanges();
        }

        public List<DtoDataRecommendationSystem> GetDataRecommendationSystemsByStore(string IdStore)
        {
            return _dbContext.Recommends.Where(d => d.IdStore == IdStore).ToList();
        }
    }
}
