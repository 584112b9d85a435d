/*
 * Generic Entity Framework Core repository for any BaseEntity, bound to the DbSet<T> of the given
 * ShopeeContext. Insert, Update and Delete each save immediately, so callers need no separate
 * SaveChanges call afterwards.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Generic;
using System.Linq;
using DAL.Dtos;
using Repostory.DbContexts;

namespace Repository.Repository
{
    public class Repository<T> : IRepository<T> where T : BaseEntity
    {
        private readonly ShopeeContext _context;
        private DbSet<T> entities;
        public Repository(ShopeeContext context)
        {
            _context = context;
            entities = context.Set<T>();
        }
        public void Delete(T entity)
        {
            entities.Attach(entity);
            // Unlike the soft deletes in the repositories, this removes the row from the table on
            // save.
            entities.Entry(entity).State = EntityState.Deleted;
            _context.SaveChanges();
        }

        public T Get(string Id)
        {
            return entities.SingleOrDefault(x => x.Id == Id);
        }

        public IEnumerable<T> GetAll()
        {
            // Because of AsEnumerable, any further query over the result runs in memory after all
            // rows have been read.
            return entities.AsEnumerable().AsQueryable();
        }

        public T Insert(T entity)
        {
            entities.Add(entity);
            _context.SaveChanges();
            return entity;
        }

        public void SaveChanges()
        {
            _context.SaveChanges();
        }

        public void Update(T entity)
        {
            entities.Attach(entity);
            // Marking the whole entity Modified makes the save write every mapped column, not only
            // the changed ones.
            entities.Entry(entity).State = EntityState.Modified;
            _context.SaveChanges();
        }
    }
}
