/*
 * Stores units with the same EF Core, AutoMapper and ApiResponse pattern as TermsRepo: add and
 * update run in an explicit transaction, delete and the reads do not, and an exception in a try
 * block becomes a BadRequest response. Add and delete differ in error reporting: they search the
 * database error text for constraint names and reply with a short fixed message instead of the raw
 * text. The full list is sorted by unitName rather than by id.
 */
using AutoMapper;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using Repository.dbContect;
using Repository.Models;
using System.Net;

namespace Repository.Repository
{
    public class UnitRepo : IUnitRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<UnitRepo> _logger;
        /// <summary>
        /// Shared empty payload for responses that carry no data, as in TermsRepo.
        /// </summary>
        object objEmpty = new object();

        public UnitRepo(IMapper mapper, AppicationContext context, ILogger<UnitRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Inserts a unit and commits; a failure whose text names one of two unit constraints is
        /// turned into a fixed message.
        /// </summary>
        public async Task<ApiResponse<string>> AddUnit(Domain.Unit obj)
        {
            // Stays empty unless the catch recognises a constraint name, so any other failure
            // returns BadRequest with an empty message.
            string msg = string.Empty;
            IDbContextTransaction transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var objUnitRepoModel = _mapper.Map<Domain.Unit, Models.Unit>(obj);
                _context.Unit.Add(objUnitRepoModel);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(System.Net.HttpStatusCode.OK, true, Domain.Shared.Enums.Message.Saved, Domain.Shared.Enums.MessageType.NotificationType, objEmpty);
            }
            catch (Exception ex)
            {
                // Only one level of InnerException is read, and the constraint names are searched
                // for in that text.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                // The checks run in order and use an ordinal, case-sensitive substring match, so
                // text naming PK_Unit takes the first branch even if it also names
                // IX_Unit_unitName.
                if (errorMsg.Contains("PK_Unit"))
                {
                    msg = "Duplicate entry not allowed...!";
                }
                else if (errorMsg.Contains("IX_Unit_unitName"))
                {
                    msg = "This record already exist....! ";
                }
                // Rollback happens after the message is chosen and before logging.
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, msg, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
            }
            finally { transaction?.Dispose(); }
        }

        /// <summary>
        /// Removes a unit by id with no transaction; when the database refuses because the error
        /// text names FK_ItemMaster_Unit_unitId, the reply says the unit is in use.
        /// </summary>
        public async Task<ApiResponse<string>> DeleteUnit(int unitId)
        {
            var msg = string.Empty;
            try
            {
                // Untracked lookup; Remove attaches this instance and marks it Deleted, keyed on
                // unitId.
                var Obj = _context.Unit.AsNoTracking().FirstOrDefault(r => r.unitId == unitId);
                if (Obj == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                _context.Unit.Remove(Obj);
                await _context.SaveChangesAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Deleted, MessageType.NotificationType, objEmpty);
            }
            catch (Exception ex)
            {
                // Only this one foreign key name is matched; any other failure returns the empty
                // message set above.
                if ((ex.InnerException?.Message ?? ex.Message).Contains("FK_ItemMaster_Unit_unitId"))
                {
                    msg = "Unit is in use and cannot be deleted.";
                }
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Sorted by unitName, not by id; an empty table again reports BadRequest with Not_Found
        /// rather than an OK empty list.
        /// </summary>
        public async Task<ApiResponse<IList<Domain.Unit>>> GetAllUnit()
        {
            try
            {
                var q = await _context.Unit.OrderBy(o => o.unitName).ToListAsync();
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<Domain.Unit>>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                var objGetModel = _mapper.Map<List<Unit>, List<Domain.Unit>>(q);
                return new ApiResponse<IList<Domain.Unit>>(HttpStatusCode.OK, true, Message.Retrieved, MessageType.NotificationType, objGetModel);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<Domain.Unit>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Same list-based lookup as GetTermsById; the payload is the mapped unit.
        /// </summary>
        public async Task<ApiResponse<Domain.Unit>> GetUnitById(int unitId)
        {
            try
            {
                List<Models.Unit> objUnitRepoModel = await _context.Unit.Where(w => w.unitId == unitId).ToListAsync();
                if (objUnitRepoModel == null || objUnitRepoModel.Count == 0)
                {
                    return new ApiResponse<Domain.Unit>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                // Mapped with the destination-only overload from the first row of the filtered
                // list.
                var objGetModel = _mapper.Map<Domain.Unit>(objUnitRepoModel.First());
                return new ApiResponse<Domain.Unit>(HttpStatusCode.OK, true, Message.Retrieved, MessageType.NotificationType, objGetModel);
            }
            catch (Exception ex)
            {
                return new ApiResponse<Domain.Unit>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Same untracked existence check and full-row Update as UpdateTerms; unlike AddUnit,
        /// errors here are not matched against constraint names and the raw inner or outer message
        /// is returned.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateUnit(Domain.Unit obj)
        {
            IDbContextTransaction transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Untracked so the mapped instance passed to Update is the only one the change
                // tracker holds with this key.
                if (_context.Unit.AsNoTracking().FirstOrDefault(u => u.unitId == obj.unitId) != null)
                {
                    var objUnitRepoModel = _mapper.Map<Domain.Unit, Models.Unit>(obj);
                    _context.Unit.Update(objUnitRepoModel);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.Updated, MessageType.NotificationType, objEmpty);
                }
                else
                {
                    // The transaction is left uncommitted and the finally block disposes it, so
                    // nothing is written.
                    return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.Not_Found, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
                }
            }
            catch (Exception ex)
            {
                // Rolls back whatever SaveChangesAsync began before the exception, then logs it
                // with the full exception.
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while update a booth.");
                return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
            }
            finally { transaction?.Dispose(); }
        }
    }
}
