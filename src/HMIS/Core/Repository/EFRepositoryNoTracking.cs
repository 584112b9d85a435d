using HMIS.Core.Repository.UnitOfWorks;
using System;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace HMIS.Core.Repository
{
  /// <summary>
  /// Read-only variant: every query is built with AsNoTracking, so returned entities are not
  /// attached to the context and edits to them are not saved.
  /// </summary>
  public abstract class EFRepositoryNoTracking<T, TKey> : EFRepository<T, TKey>
  where T : class
  {
    #region Constructor
    public EFRepositoryNoTracking(IUnitOfWork unitOfWork) : base(unitOfWork)
    {
    }
    #endregion Constructor

    #region IRepository Implementation

    /// <summary>
    /// Returns a single IQueryable instance including the expression that is used to extract data from database
    /// </summary>
    public override IQueryable<T> GetAll(Expression<Func<T, bool>> predicate = null)
    {
      //EntityFramework performs a deferred-query execution
      // the query can be specified without requiring any data to be extracted into client memory.
      return base.GetAll(predicate).AsNoTracking();
    }
    public override IQueryable<T> GetAllNoEntity(Expression<Func<T, bool>> predicate = null)
    {
      //EntityFramework performs a deferred-query execution
      // the query can be specified without requiring any data to be extracted into client memory.
      return base.GetAllNoEntity(predicate).AsNoTracking();
    }
    /// <summary>
    /// returns a single object instance that matches the expression.
    /// </summary>
    public override T Get(Expression<Func<T, bool>> predicate)
    {
      // Runs immediately rather than deferred, querying the context set directly instead of the
      // base Get; returns null when nothing matches.
      return _unitOfWork.Context.Get<T>().AsNoTracking().FirstOrDefault(predicate);
    }

    public override IQueryable<T> Get()
    {
      return base.Get().AsNoTracking();
    }
    public override IQueryable<T> GetWithoutShared()
    {
      return base.GetWithoutShared().AsNoTracking();
    }

    public override IQueryable<T> GetNoEntity()
    {
      return base.GetNoEntity().AsNoTracking();
    }
    #endregion IRepository Implementation
  }
}
