/*
 * Stamps audit fields on tracked entities before a save, finding each field by property name
 * through reflection, so any entity type takes part by declaring those properties. Added entries
 * get their organisation, creator, creation time, user agent and IsDeleted false. Modified entries
 * are checked for a ModifiedTS mismatch, then get updater, update time and user agent, plus
 * deleter and deletion time on a soft delete. Both passes end by turning whitespace-only string
 * properties into null, and properties that are absent or have no setter are skipped.
 */
using HMIS.Core.Repository.Entity.Custom;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Reflection;

namespace Repository.Model
{
    /// <summary>
    /// Base Entity Context Override
    /// </summary>
    public static class BaseEntityContextOverride
    {
        #region Method

        /// <summary>
        /// Set Database Fill administrative Fields, according to type of activity ADD or Modified
        /// </summary>
        /// <param name="context"></param>
        /// <param name="_user"></param>
        public static void SetAdmistrativeData(this DbContext context, IUserInfo _user)
        {
            // get entities marked as adding
            IEnumerable<DbEntityEntry> addedEntities = context.ChangeTracker.Entries()
               .Where(E => E.State == EntityState.Added);
            //Set some auto field:
            foreach (DbEntityEntry entity in addedEntities)
            {
                // EntityID is filled only when it currently reads null, so a value already set is
                // kept. A non-nullable numeric EntityID never reads null, so it is never filled
                // here.
                PropertyInfo crudUserPropertyInfo = entity.Entity.GetType().GetProperty("EntityID", BindingFlags.Public | BindingFlags.Instance);
                if (crudUserPropertyInfo != null && crudUserPropertyInfo.CanWrite && crudUserPropertyInfo.GetValue(entity.Entity, null) == null)
                    crudUserPropertyInfo.SetValue(entity.Entity, _user.OrgId, null);

                crudUserPropertyInfo = entity.Entity.GetType().GetProperty("CreatedBy", BindingFlags.Public | BindingFlags.Instance);

                // CreatedBy is overwritten unconditionally, unlike EntityID.
                if (crudUserPropertyInfo != null && crudUserPropertyInfo.CanWrite)
                    crudUserPropertyInfo.SetValue(entity.Entity, _user.UserId, null);

                // Local time from DateTime.Now, not UTC; the same holds for UpdatedDate and
                // DeletedDate below.
                PropertyInfo CreatedDatePropertyInfo = entity.Entity.GetType().GetProperty("CreatedDate", BindingFlags.Public | BindingFlags.Instance);
                if (CreatedDatePropertyInfo != null && CreatedDatePropertyInfo.CanWrite)
                    CreatedDatePropertyInfo.SetValue(entity.Entity, DateTime.Now, null);

                var isDeletedPropertyInfo = entity.Entity.GetType().GetProperty("IsDeleted", BindingFlags.Public | BindingFlags.Instance);
                if (isDeletedPropertyInfo != null && isDeletedPropertyInfo.CanWrite)

                    isDeletedPropertyInfo.SetValue(entity.Entity, false, null);

                PropertyInfo CreatedUserAgentPropertyInfo = entity.Entity.GetType().GetProperty("CreatedByUserAgent", BindingFlags.Public | BindingFlags.Instance);
                if (CreatedUserAgentPropertyInfo != null && CreatedUserAgentPropertyInfo.CanWrite)

                    CreatedUserAgentPropertyInfo.SetValue(entity.Entity, _user.UserAgent, null);

                ReplaceEmptyString(entity);
            }


            // get entities marked as modifying
            IEnumerable<DbEntityEntry> modifiedEntities = context.ChangeTracker.Entries()
               .Where(E => E.State == EntityState.Modified);
            //Set some auto field:
            foreach (DbEntityEntry entity in modifiedEntities)
            {

                // Concurrency check: if ModifiedTS on the entity differs from the value it was
                // loaded with, the save is refused with DBConcurrencyException. A null in either
                // copy makes SequenceEqual throw instead.
                if (entity.Entity.GetType().GetProperty("ModifiedTS", BindingFlags.Public | BindingFlags.Instance) != null)
                {
                    var dbValue = entity.OriginalValues.GetValue<byte[]>("ModifiedTS");
                    var currentValue = entity.CurrentValues.GetValue<byte[]>("ModifiedTS");
                    if (!currentValue.SequenceEqual(dbValue))
                    {
                        throw new DBConcurrencyException();
                    }
                }
                PropertyInfo crudUserPropertyInfo = entity.Entity.GetType().GetProperty("UpdatedBy", BindingFlags.Public | BindingFlags.Instance);
                if (crudUserPropertyInfo != null && crudUserPropertyInfo.CanWrite)
                    crudUserPropertyInfo.SetValue(entity.Entity, _user.UserId, null);

                PropertyInfo UpdatedDatePropertyInfo = entity.Entity.GetType().GetProperty("UpdatedDate", BindingFlags.Public | BindingFlags.Instance);
                if (UpdatedDatePropertyInfo != null && UpdatedDatePropertyInfo.CanWrite)
                    UpdatedDatePropertyInfo.SetValue(entity.Entity, DateTime.Now, null);

                PropertyInfo isDeletedPropertyInfo = entity.Entity.GetType().GetProperty("IsDeleted", BindingFlags.Public | BindingFlags.Instance);
                if (isDeletedPropertyInfo != null && isDeletedPropertyInfo.CanWrite)
                {
                    var oldisDeletedPropertyValue = entity.OriginalValues.GetValue<Boolean>("IsDeleted");
                    var newisDeletedPropertyValue = entity.CurrentValues.GetValue<Boolean>("IsDeleted");
                    // Only the change from false to true counts as a deletion, so an entity saved
                    // while already deleted keeps its existing DeletedBy and DeletedDate.
                    if (!oldisDeletedPropertyValue && newisDeletedPropertyValue)
                    {
                        var deletedByPropertyInfo = entity.Entity.GetType().GetProperty("DeletedBy", BindingFlags.Public | BindingFlags.Instance);
                        var deletedDatePropertyInfo = entity.Entity.GetType().GetProperty("DeletedDate", BindingFlags.Public | BindingFlags.Instance);
                        if (deletedByPropertyInfo != null && deletedByPropertyInfo.CanWrite)
                            deletedByPropertyInfo.SetValue(entity.Entity, _user.UserId, null);
                        if (deletedDatePropertyInfo != null && deletedDatePropertyInfo.CanWrite)
                            deletedDatePropertyInfo.SetValue(entity.Entity, DateTime.Now, null);
                    }
                }

                PropertyInfo UpdatedUserAgentPropertyInfo = entity.Entity.GetType().GetProperty("UpdatedByUserAgent", BindingFlags.Public | BindingFlags.Instance);
                if (UpdatedUserAgentPropertyInfo != null && UpdatedUserAgentPropertyInfo.CanWrite)
                    UpdatedUserAgentPropertyInfo.SetValue(entity.Entity, _user.UserAgent, null);

                ReplaceEmptyString(entity);
            }
        }

        /// <summary>
        /// Replace Empty String To Null 
        /// </summary>
        /// <param name="entity"></param>
        private static void ReplaceEmptyString(DbEntityEntry entity)
        {
            string str = typeof(string).Name;

            // Every public string property is checked: a value of only spaces becomes null, while
            // one such as " a " is left as it is.
            foreach (var prop in entity.Entity.GetType().GetProperties().Where(p => p.PropertyType.Name == str))
            {
                var currentVal = (string)prop.GetValue(entity.Entity, null);
                if (currentVal != null && currentVal.Trim().Length == 0)
                    prop.SetValue(entity.Entity, null, null);
            }
        }

        #endregion



    }

}
