/*
 * Wraps a caller-supplied DbContext in a MainDBContext and gives repositories one shared context
 * for querying and saving. Each constructor builds the context, with or without an audit-trail
 * manager factory, and keeps the user it was given. Saving goes through four methods with
 * different failure handling. Disposing the unit of work disposes the context.
 */
using System;
using System.Threading.Tasks;
using Repository;
using System.Data.Entity;
using HMIS.Core.Repository.Entity.Custom;
using Serilog.Core;
using HMIS.Core.Log;
using AuditTrail.BL.IManagerFactory;
using AuditTrail.Model.Custom;

namespace HMIS.Core.Repository.UnitOfWorks
{
    public class UnitOfWork : IUnitOfWork
{
    private MainDBContext _context = null;
    private IUserInfo _user = null;
    private bool disposed = false;

        public UnitOfWork(IUserInfo user, DbContext DBContext, IAuditTrailManagerFactory IAuditTrailManagerFactory)
        {
            if (_context == null)
            {
                // Lazy loading and proxy creation are switched on, and commands time out after 180
                // seconds.
                _context = new MainDBContext(user, DBContext, IAuditTrailManagerFactory);
                           _context.Configuration.LazyLoadingEnabled = true;
                           _context.Database.CommandTimeout = 180;
                           _context.Configuration.ProxyCreationEnabled = true;
            }
            _user = user;
        }

        public UnitOfWork(IUserInfo user, DbContext DBContext)
        {
            if (_context == null)
            {
                _context = new MainDBContext(user, DBContext);
                _context.Configuration.LazyLoadingEnabled = true;
                _context.Database.CommandTimeout = 180;
                _context.Configuration.ProxyCreationEnabled = true;
            }
            _user = user;
        }
    public MainDBContext Context
    {
        get
        {
            // If no context is present, this throws instead of returning null.
            if(_context != null)
                    return _context;
                    throw new ArgumentNullException();
        }
    }
    /// <summary>
    /// Saves all outstanding operations within this unit of work asynchronously.
    /// </summary>
    /// <returns></returns>
    public async Task<bool> SaveChangesAsync()
    {
            try
            {
                // Returns true only when at least one change was written. A save that writes
                // nothing returns false, and so does a save that throws.
                return await _context.SaveChangesAsync() > 0;
            }
            catch (Exception ex)
            {
                LogFactory<UnitOfWork>.Log(Log.Enums.LogLevel.Error, message: "Save Changes Async Failed",
                    logType: Log.Enums.LogType.SignalR, ex: ex);
                return false;
            }
        }

    public async Task BulkSaveChangesAsync()
        {
            try
            {
                // Failures are logged and then rethrown, so the caller knows the bulk save failed.
                await _context.BulkSaveChangesAsync();
            }
            catch (Exception ex)
            {
                LogFactory<UnitOfWork>.Log(Log.Enums.LogLevel.Error, message: "Bulk Save Changes Async Failed",
                   logType: Log.Enums.LogType.SignalR, ex: ex);
                throw;
            }
        }
    public void BulkSaveChanges()
    {
        // No catch here, so exceptions go straight to the caller.
        _context.BulkSaveChanges();
    }

    /// <summary>
    /// Saves all outstanding operations within this unit of work.
    /// </summary>
    public void SaveChanges()
    {
        // Any exception propagates unlogged, unlike the async variant.
        _context.SaveChanges();
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag keeps repeated Dispose calls from disposing the context more than once.
        if (!this.disposed)
        {
            // When disposing is false, the context is left alone.
            if (disposing)
            {
                _context.Dispose();
            }
        }
        this.disposed = true;
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes the current object
    /// </summary>
    public void Dispose()
    {
             Dispose(true);
             // Tells the GC that no finalizer run is needed for this object.
             GC.SuppressFinalize(this);
    }

    #endregion
    #region GetData

  public IUserInfo GetUserInfo()
  {
  
      // Returns the user given to the constructor, which may be null.
      return _user;

  }

  #endregion
}
}
