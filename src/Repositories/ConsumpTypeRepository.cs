/*
 * Manages consumption-type records: it creates them, hides them with an IsDeleted flag, lists them
 * by category, fetches one by id and edits them. Lookups by id and by category query the
 * ShopeeContext's ConsumpTypes set directly. Inserts, updates and fetches of a single id go
 * through the injected generic repository, and an entity loaded from the context is handed to that
 * repository's Update. Every write method reports its outcome as a bool, and any exception it
 * catches becomes false.
 */
using DAL.Dtos;
using Repository.Repository;
using Repostory.DbContexts;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Repositories
{
    public class ConsumpTypeRepository
    {
        private readonly IRepository<DtoConsumpType> _repositoryConsumpType;
        private readonly ShopeeContext _dbContext;

        public ConsumpTypeRepository(IRepository<DtoConsumpType> repositoryConsumpType, ShopeeContext db)
        {
            _repositoryConsumpType = repositoryConsumpType;
            _dbContext = db;
        }

        /// <summary>
        /// Only the title and category id are set on the new record, so every other field keeps its
        /// default. The method returns true once Insert returns without throwing.
        /// </summary>
        public bool CreateConsumpType(string title, string idCategoryConsumpType)
        {
            try
            {
                var consumpType = new DtoConsumpType
                {
                    Title = title,
                    IdCategoryConsumpType = idCategoryConsumpType
                };
                _repositoryConsumpType.Insert(consumpType);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool DeleteConsumpType(string idConsumpType)
        {
            try
            {
                // The id lookup does not filter on IsDeleted, so deleting a record that is already
                // deleted still returns true and refreshes its audit fields.
                var dtoConsumpType = _dbContext.ConsumpTypes.Where(c => c.Id == idConsumpType).FirstOrDefault();
                if (dtoConsumpType == null)
                {
                    return false;
                }

                // This is a soft delete: the row stays in the store, and GetConsumpTypesByCategory
                // leaves it out through its IsDeleted filter.
                dtoConsumpType.IsDeleted = true;
                dtoConsumpType.UpdatedTime = DateTime.Now;
                dtoConsumpType.UpdateddBy = "Admin";
                _repositoryConsumpType.Update(dtoConsumpType);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public List<DtoConsumpType> GetConsumpTypesByCategory(string idCategoryConsumpType)
        {
            // Returns only the non-deleted rows of the category. An unknown category gives an
            // empty list, not null.
            return _dbContext.ConsumpTypes.Where(c => c.IdCategoryConsumpType == idCategoryConsumpType && !c.IsDeleted).ToList();
        }

        public DtoConsumpType GetConsumpType(string id)
        {
            // Passed straight to the generic repository, with no IsDeleted condition of its own.
            return _repositoryConsumpType.Get(id);
        }

        public bool UpdateConsumpType(string id, string title, string idCategoryConsumpType)
        {
            try
            {
                // Returns false when no row has this id. Otherwise the title and category are
                // overwritten exactly as passed.
                var consumpType = _dbContext.ConsumpTypes.Where(c => c.Id == id).FirstOrDefault();
                if (consumpType == null)
                {
                    return false;
                }

                consumpType.Title = title;
                consumpType.IdCategoryConsumpType = idCategoryConsumpType;
                // The audit fields get the local time and the fixed name "Admin".
                consumpType.UpdatedTime = DateTime.Now;
                consumpType.UpdateddBy = "Admin";

                _repositoryConsumpType.Update(consumpType);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
