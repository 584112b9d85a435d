/*
 * Wraps a supplied Entity Framework DbContext and exposes organisation-filtered queries,
 * change-tracking helpers, audited saves and raw SQL execution over it. The constructors store the
 * wrapped context and the current user, and every method works on that wrapped context rather than
 * on this class's own DbContext base. Queries for entity types with an EntityID property are
 * filtered by the user's OrgId, and Get also admits rows of organisations listed as shared for
 * that type. SaveChanges runs the audit-trail factory around the wrapped save when one was
 * supplied. BulkSaveChanges fills administrative fields through SetAdmistrativeData before a bulk
 * save.
 */
using AuditTrail.BL.IManagerFactory;
using AuditTrail.Model.CustomModel;
using HMIS.Core.Repository.Entity.Custom;
using HMIS.Core.Repository.Interface;
using HMIS.Core.Utilities.Support;
using Repository.Model;
using Repository.Model.Custom;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;

namespace Repository
{
    /// <summary>
    /// Main DataBase Context
    /// </summary>
    public class MainDBContext : DbContext, IMainDBContext
    {
        #region Instance Variable

        /// <summary>
        /// Resource Manager DB Context
        /// </summary>
        protected readonly DbContext _dbContext;

        /// <summary>
        /// User 
        /// </summary>
        protected readonly IUserInfo _User;

        /// <summary>
        /// Audit trail manager factory
        /// </summary>
        protected readonly IAuditTrailManagerFactory _iAuditTrailManagerFactory;

        #endregion

        #region Method

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_user"></param>
        public MainDBContext(IUserInfo _user, DbContext DB, IAuditTrailManagerFactory IAuditTrailManagerFactory)
        {
            // The readonly field is always null inside a constructor, so this branch runs every
            // time. It wraps DB, sets a 180-second command timeout on it, and keeps the user that
            // the filtering and audit methods read.
            if (_dbContext == null)
            {
                _dbContext = DB;
                _dbContext.Database.CommandTimeout = 180;//0 means infinity
                _User = _user;
            }
            _iAuditTrailManagerFactory = IAuditTrailManagerFactory;
        }

        /// <summary>
        /// Variant without an audit-trail factory. The factory stays null, so SaveChanges takes the
        /// plain save path.
        /// </summary>
        public MainDBContext(IUserInfo _user, DbContext DB)
        {
            if (_dbContext == null)
            {
                _dbContext = DB;
                _dbContext.Database.CommandTimeout = 180;//0 means infinity
                _User = _user;
            }

        }



        /// <summary>
        /// Return all entities stored on database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IQueryable<T> Get<T>() where T : class
        {
            var entityTable = _dbContext.Set<T>();
            // Types without a public EntityID property are returned unfiltered.
            if (typeof(T).GetProperty("EntityID") == null)
            {

                return entityTable.AsQueryable();
            }
            // Organisation ids, as strings, that share this entity type with the user's
            // organisation. Each is parsed with long.Parse below, so a non-numeric entry throws
            // FormatException.
            List<string> sharedEntities = SharedData.GetSharedEntity(typeof(T).FullName, _User.OrgId);
            var parameter = Expression.Parameter(typeof(T), typeof(T).Name);
            var property = Expression.Property(parameter, "EntityID");
            // Constants are converted to the property's own type, so the comparisons build whether
            // EntityID is int, long or nullable.
            var orgID = Expression.Convert(Expression.Constant(_User.OrgId), property.Type);
            var zeroOrgID = Expression.Convert(Expression.Constant(0), property.Type);
            // Seed of the shared-id chain: false OR false. With no shared ids, the chain stays
            // false.
            BinaryExpression binaryEspression = Expression.Or(Expression.Constant(false), Expression.Constant(false));


            foreach (var item in sharedEntities)
            {
                var orgIDShared = Expression.Convert(Expression.Constant(long.Parse(item)), property.Type);
                binaryEspression = Expression.Or(binaryEspression, Expression.Equal(orgIDShared, property));
            }
            // The predicate is EntityID == OrgId, OR EntityID == 0, OR (the list contains OrgId
            // AND EntityID equals a shared id). Example: OrgId 5 with shared list 5, 7 admits
            // EntityID 5, 0 and 7. If the list lacks 5, the contains test is the constant false,
            // and only 5 and 0 pass. The contains test runs here in memory and is embedded as a
            // constant.
            Expression<Func<T, bool>> exp = Expression.Lambda<Func<T, bool>>(

                   Expression.OrElse(
                   Expression.Or(
                   Expression.Equal(property, orgID), Expression.Equal(property, zeroOrgID))
                   , Expression.And(Expression.Equal(Expression.Constant(sharedEntities.Contains(_User.OrgId.ToString())), Expression.Constant(true)), binaryEspression))

                    , parameter);

            // The filter is composed onto the set, so the provider translates it into the query's
            // WHERE clause.
            return entityTable.Where(exp);
        }

        /// <summary>
        /// Return all entities stored on database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IQueryable<T> GetWithoutShared<T>() where T : class
        {
            var entityTable = _dbContext.Set<T>();
            if (typeof(T).GetProperty("EntityID") == null)
            {

                return entityTable.AsQueryable();
            }

            var parameter = Expression.Parameter(typeof(T), typeof(T).Name);
            var property = Expression.Property(parameter, "EntityID");
            var orgID = Expression.Convert(Expression.Constant(_User.OrgId), property.Type);
            // Only the user's own organisation matches. Unlike Get, rows with EntityID 0 and
            // shared rows are excluded.
            Expression<Func<T, bool>> exp = Expression.Lambda<Func<T, bool>>(

                  Expression.Equal(property, orgID)

                    , parameter);

            return entityTable.Where(exp);
        }

        /// <summary>
        /// Return all entities stored on database
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public IQueryable<T> GetNoEntity<T>() where T : class
        {
            // No organisation filter at all, whatever properties T has.
            var entityTable = _dbContext.Set<T>();

            return entityTable.AsQueryable();
        }


        /// <summary>
        /// Detach all entities
        /// Detach attached Entities from the current context.
        /// </summary>
        public void DetacheAllEntities()
        {
            // Detached entries are no longer tracked. Their pending changes are not saved, and
            // later queries load fresh instances.
            foreach (var entry in _dbContext.ChangeTracker.Entries())
            {
                if (entry.Entity != null)
                    entry.State = EntityState.Detached;
            }
        }

        /// <summary>
        /// Detach Single Entity
        /// </summary>
        /// <param name="entity"></param>
        public void DetacheSingleEntity(object entity)
        {

            // Matching is by short type name, so every tracked entry of that type is detached, not
            // only the given instance. A null entity throws at GetType.
            var entityName = entity.GetType().Name;
            foreach (var entry in from e in _dbContext.ChangeTracker.Entries()
                                  where e.Entity.GetType().Name == entityName
                                  select e)
            {
                if (entry.Entity != null)
                    entry.State = EntityState.Detached;
            }
        }

        /// <summary>
        /// Create DbSet    
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public DbSet<T> SetDbSet<T>() where T : class
        {
            return _dbContext.Set<T>();
        }

        /// <summary>
        /// Save Changes in BD
        /// </summary>
        public void SaveChanges()
        {
            try
            {
                // The audit branch is only reachable when the three-argument constructor supplied
                // a factory.
                if (_iAuditTrailManagerFactory != null)
                {
                    // 1- Prepare Audit Trail Entities
                    Guid BatchGuid = Guid.NewGuid();
                    // Audit data is prepared from the wrapped context before saving, while
                    // modified and deleted entries still carry their tracked state.
                    var auditTrailModel = _iAuditTrailManagerFactory.PrepareAuditTrailEntities(_User.UserId, _User.UserName, _User.OrgId, _dbContext, BatchGuid);
                    // 2- Save Modified & Deleted Entities
                    if (auditTrailModel.ModifiedDeletedEntities.Count > 0)
                    {
                        // Modified and deleted entries are audited before the save. After the
                        // save, modified entries become unchanged and deleted ones are detached.
                        _iAuditTrailManagerFactory.SaveAuditTrailForModifiedEntities(auditTrailModel);
                    }
                    // 3- Save Changes
                    _dbContext.SaveChanges();
                    // 4- Save New Added Entities
                    if (auditTrailModel.AddedEntities.Count > 0)
                    {
                        // Added entries are audited only after the save has written them.
                        _iAuditTrailManagerFactory.SaveAuditTrailForNewAddedEntities(auditTrailModel);
                    }
                }
                else
                {
                    _dbContext.SaveChanges();
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Save Changes in BD
        /// </summary>
        public void BulkSaveChanges()
        {
            try
            {
                // Unlike SaveChanges, this path fills creation, update and deletion fields and
                // turns blank strings into null before saving.
                _dbContext.SetAdmistrativeData(_User);

                _dbContext.BulkSaveChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Bulk Delete
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dta"></param>
        public void BulkDelete<T>(IEnumerable<T> dta) where T : class
        {
            try
            {
                // Count() and First() each enumerate dta, so a lazily built sequence is enumerated
                // more than once. A null or empty input does nothing.
                if (dta != null && dta.Count() > 0)
                {
                    _dbContext.BulkDelete(dta);
                    var t = dta.First();
                    // Through DetacheSingleEntity, every tracked entry whose type name matches the
                    // first item is detached.
                    DetacheSingleEntity(t);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Reload given entity from DB
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="entity"></param>
        public void Reload<T>(T entity) where T : class
        {
            // Overwrites the entity's tracked values with the current database row.
            _dbContext.Entry(entity).Reload();
        }

        /// <summary>
        /// Execute table valued function directly
        /// </summary>
        /// <typeparam name="TEntity"></typeparam>
        /// <param name="functionName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> ExecuteTableValuedFunction<TEntity>(string functionName, params object[] parameters)
        {
            // Builds positional placeholders. Example: two parameters and functionName dbo.F give
            // SELECT * FROM dbo.F(@p0, @p1), and no parameters give dbo.F(). Entity Framework
            // names plain parameter values p0, p1 in order, which these placeholders rely on.
            string builder = string.Join(", ", Enumerable
                .Range(0, parameters.Length)
                .Select(i => string.Format("@p{0}", i))
                .ToArray());
            string sqlQuery = string.Concat("SELECT * FROM ", functionName, "(", builder, ")");


            // AsQueryable wraps the raw query result, so further LINQ operators on it run in
            // memory after the rows are read, not in SQL.
            return this._dbContext.Database.SqlQuery<TEntity>(sqlQuery, parameters).AsQueryable();
        }

        /// <summary>
        /// Execute Count Table Valued Function Directly
        /// </summary>
        /// <param name="functionName"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public virtual int ExecuteTableValuedFunctionCount(string functionName, params object[] parameters)
        {
            string builder = string.Join(", ", Enumerable
                .Range(0, parameters.Length)
                .Select(i => string.Format("@p{0}", i))
                .ToArray());
            string sqlQuery = "SELECT COUNT(*) AS TotalCount FROM " + functionName + "(" + builder + ")";



            // FirstOrDefault returns 0 if the query yields no row.
            return this._dbContext.Database.SqlQuery<int>(sqlQuery, parameters).FirstOrDefault();
        }

        /// <summary>
        /// Executes the stored procedure.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="spName">Name of the sp.</param>
        /// <param name="parameters">The parameters.</param>
        /// <param name="map">The map.</param>
        /// <returns></returns>
        public virtual IQueryable<T> ExecuteStoredProcedure<T>(string spName, List<StoredProcedureParameterModel> parameters, Func<DbDataReader, T> map)
        {

            var conn = _dbContext.Database.Connection;
            // The connection is opened here if needed and is left open after the method returns.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            using (var command = conn.CreateCommand())
            {
                command.CommandText = spName;
                command.CommandType = CommandType.StoredProcedure;
                // Timeout in seconds, set on this command only and independent of the 180-second
                // value set in the constructor.
                command.CommandTimeout = 10000;

                if (parameters != null)
                {
                    foreach (StoredProcedureParameterModel parameter in parameters)
                    {
                        DbParameter dbParameter = command.CreateParameter();
                        // Only name and value are set, so the provider infers the parameter type
                        // from the value.
                        dbParameter.ParameterName = parameter.Name;
                        dbParameter.Value = parameter.Value;
                        command.Parameters.Add(dbParameter);
                    }
                }
                using (var reader = command.ExecuteReader())
                {

                    // All rows are mapped into a list before the reader and command are disposed,
                    // so the returned queryable does not depend on either.
                    var entities = new List<T>();

                    while (reader.Read())
                    {
                        entities.Add(map(reader));
                    }
                    return entities.AsQueryable();

                }

            }

        }
        #endregion

    }

}
