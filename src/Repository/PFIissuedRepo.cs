/*
 * Stores, edits, removes and reads PFIissued rows through the shared application context, using
 * AutoMapper to map the domain PFIissued to Models.PFIissued and back. Each method reports its
 * outcome as an ApiResponse. Success gives OK with a true flag. A missing row, an empty table or a
 * caught exception gives BadRequest with a false flag. Add and Update work inside an explicit
 * database transaction that is committed after SaveChangesAsync and rolled back in the catch.
 * Delete and the reads run without one.
 */
using AutoMapper;
using Domain;
using Domain.Shared.Enums;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Repository.dbContect;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Repository.Repository
{
    public class PFIissuedRepo : IPFIissuedRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<PFIissuedRepo> _logger;
        /// <summary>
        /// One placeholder instance, passed as the data argument of every response here that
        /// carries no entity, including successful writes.
        /// </summary>
        object objEmpty = new object();

        public PFIissuedRepo(
            IMapper mapper,
            AppicationContext context,
            ILogger<PFIissuedRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }

        public async Task<ApiResponse<string>> AddPFIissued(PFIissued obj)
        {
            var msg = string.Empty;

            // Opened before the try so the catch can roll it back; the using declaration disposes
            // it when the method returns.
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // The context tracks this mapped Models copy, not the caller's obj.
                var data = _mapper.Map<Models.PFIissued>(obj);
                _context.PFIissued.Add(data);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Success, MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // EF Core wraps the provider error, so the inner message is checked first. Only a
                // message naming PK_PFIissued replaces msg; any other failure leaves msg as
                // initialised, so the database text is not passed back.
                if ((ex.InnerException?.Message ?? ex.Message).Contains("PK_PFIissued"))
                {
                    msg = "Duplicate entry not allowed...!";
                }

                // Undoes the failed insert before the error is logged and reported.
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<string>> DeletePFIissued(int id)
        {
            var msg = string.Empty;

            try
            {
                // Read untracked. Remove then attaches the detached entity as Deleted, so
                // SaveChangesAsync deletes by key without an explicit transaction.
                var data = _context.PFIissued.AsNoTracking().FirstOrDefault(r => r.Id == id);
                if (data == null)
                {
                    // A missing row is reported as BadRequest with Message.NotFound, not as a
                    // not-found status.
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                _context.PFIissued.Remove(data);
                await _context.SaveChangesAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Delete, MessageType.Success, objEmpty);
            }
            catch (Exception)
            {
                // The exception is discarded and msg is never changed in this method, so the
                // caller gets no cause.
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<IList<PFIissued>>> GetAllPFI()
        {
            try
            {
                var q = await _context.PFIissued.OrderBy(o => o.vNo).ToListAsync();
                // An empty table counts as failure with Message.NotFound rather than success with
                // an empty list, so callers must check the flag.
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<PFIissued>>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                var vm = _mapper.Map<List<Models.PFIissued>, List<PFIissued>>(q);
                return new ApiResponse<IList<PFIissued>>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, vm);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<PFIissued>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<PFIissued>> GetPFIissuedById(int id)
        {
            try
            {
                // Every row with this Id is loaded, but only the first is mapped and returned.
                var data = await _context.PFIissued.Where(w => w.Id == id).ToListAsync();
                if (data == null || data.Count == 0)
                {
                    return new ApiResponse<PFIissued>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                var vm = _mapper.Map<PFIissued>(data.First());
                return new ApiResponse<PFIissued>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, vm);
            }
            catch (Exception ex)
            {
                return new ApiResponse<PFIissued>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<string>> UpdatePFIissued(PFIissued obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Only proves the row exists. Reading it untracked keeps it from clashing with the
                // entity that Update attaches below under the same key.
                var data = _context.PFIissued.AsNoTracking().FirstOrDefault(u => u.Id == obj.Id);
                if (data == null)
                {

                    // Returning here leaves the transaction uncommitted; disposing it at method
                    // exit rolls it back.
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                else
                {
                    var model = _mapper.Map<Models.PFIissued>(obj);
                    // Update marks every mapped property as modified, so each column is
                    // overwritten with obj's value, including ones the caller left at default.
                    _context.PFIissued.Update(model);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Update, MessageType.Success, objEmpty);
                }
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while update a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }
    }
}
