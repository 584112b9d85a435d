/*
 * Stores terms entries through the EF Core context, mapping between the domain Terms type and the
 * Models.Terms entity with AutoMapper and wrapping each outcome in an ApiResponse with status
 * code, success flag, message and message type. Add and update run inside an explicit transaction
 * that is committed after SaveChangesAsync and rolled back in the catch; delete and the reads open
 * none. An exception inside a try block becomes a BadRequest response carrying the inner
 * exception's message when there is one. A missing row is also reported as BadRequest, so callers
 * tell the cases apart by the message.
 */
using AutoMapper;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;
using Repository.dbContect;
using Repository.Models;
using System.Data;
using System.Net;

namespace Repository.Repository
{
    public class TermsRepo : ITermsRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<TermsRepo> _logger;
        /// <summary>
        /// Payload passed to ApiResponse wherever a response carries no data; the one instance is
        /// reused by every such response from this repository.
        /// </summary>
        object objEmpty = new object();

        public TermsRepo(IMapper mapper, AppicationContext context, ILogger<TermsRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }

        /// <summary>
        /// Maps the domain object to an entity, inserts it, saves and commits; only the Saved
        /// message comes back, not the new row's id.
        /// </summary>
        public async Task<ApiResponse<string>> AddTerms(Domain.Terms obj)
        {
            // Opened before the try so the catch can roll it back and the finally can dispose it;
            // if opening itself throws, the exception propagates to the caller.
            IDbContextTransaction transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var objTermsRepoModel = _mapper.Map<Domain.Terms, Models.Terms>(obj);
                _context.Terms.Add(objTermsRepoModel);
                await _context.SaveChangesAsync();
                // Commit runs only after SaveChangesAsync succeeds; if saving throws, control
                // jumps to the catch and the insert is rolled back.
                await transaction.CommitAsync();
                return new ApiResponse<string>(System.Net.HttpStatusCode.OK, true, Domain.Shared.Enums.Message.Saved, Domain.Shared.Enums.MessageType.NotificationType, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                // The inner exception's message is returned, or the error's own when it has none.
                return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
            }
            finally { transaction?.Dispose(); }
        }

        /// <summary>
        /// Deletes by id with one SaveChangesAsync and no transaction; an unknown id gives
        /// BadRequest with Not_Found instead of an exception.
        /// </summary>
        public async Task<ApiResponse<string>> DeleteTerms(int termsId)
        {
            try
            {
                // Loaded untracked; Remove then attaches this instance and marks it Deleted, so
                // the delete is keyed on termsId.
                var Obj = _context.Terms.AsNoTracking().FirstOrDefault(r => r.termsId == termsId);
                if (Obj == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                _context.Terms.Remove(Obj);
                await _context.SaveChangesAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Deleted, MessageType.NotificationType, objEmpty);
            }
            catch (Exception ex)
            {
                // No rollback is needed here because this method opened no transaction.
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Returns every terms row sorted by termsId ascending; an empty table is reported as
        /// BadRequest with Not_Found, not as an OK empty list.
        /// </summary>
        public async Task<ApiResponse<IList<Domain.Terms>>> GetAllTerms()
        {
            try
            {
                var q = await _context.Terms.OrderBy(o => o.termsId).ToListAsync();
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<Domain.Terms>>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                // The whole list is mapped in one call, so the element order matches the sorted
                // query.
                var objGetModel = _mapper.Map<List<Terms>, List<Domain.Terms>>(q);
                return new ApiResponse<IList<Domain.Terms>>(HttpStatusCode.OK, true, Message.Retrieved, MessageType.NotificationType, objGetModel);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<Domain.Terms>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Loads as a list, so any match count is handled; the payload is its first row, mapped.
        /// </summary>
        public async Task<ApiResponse<Domain.Terms>> GetTermsById(int termsId)
        {
            try
            {
                List<Models.Terms> objTermsRepoModel = await _context.Terms.Where(w => w.termsId == termsId).ToListAsync();
                if (objTermsRepoModel == null || objTermsRepoModel.Count == 0)
                {
                    return new ApiResponse<Domain.Terms>(HttpStatusCode.BadRequest, false, Message.Not_Found, MessageType.ErrorType, objEmpty);
                }
                // The destination-only Map overload takes the source type from the runtime object.
                var objGetModel = _mapper.Map<Domain.Terms>(objTermsRepoModel.First());
                return new ApiResponse<Domain.Terms>(HttpStatusCode.OK, true, Message.Retrieved, MessageType.NotificationType, objGetModel);
            }
            catch (Exception ex)
            {
                return new ApiResponse<Domain.Terms>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.ErrorType, objEmpty);
            }
        }

        /// <summary>
        /// Replaces the row whose termsId matches obj.termsId; when none matches it returns
        /// Not_Found and writes nothing.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateTerms(Domain.Terms obj)
        {
            IDbContextTransaction transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // The check is untracked so no entity with this key sits in the change tracker; a
                // tracked copy would make Update on the second, mapped instance fail with a key
                // conflict.
                if (_context.Terms.AsNoTracking().FirstOrDefault(u => u.termsId == obj.termsId) != null)
                {
                    var objTermsRepoModel = _mapper.Map<Domain.Terms, Models.Terms>(obj);
                    // Update marks every mapped column modified, so whatever the mapped object
                    // holds, nulls included, is written over the stored values.
                    _context.Terms.Update(objTermsRepoModel);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.Updated, MessageType.NotificationType, objEmpty);
                }
                else
                {
                    // Returning here leaves the transaction uncommitted; the finally block
                    // disposes it, which rolls it back with nothing written.
                    return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.Not_Found, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
                }
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while update a booth.");
                return new ApiResponse<string>(System.Net.HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.ErrorType, objEmpty);
            }
            finally { transaction?.Dispose(); }
        }
    }
}
