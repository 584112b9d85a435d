/*
 * Creates, reads, updates and deletes PartyMaster rows through the shared application context.
 * AutoMapper converts between the domain PartyMaster and Models.PartyMaster. Results come back as
 * ApiResponse values: OK with a true flag on success, and BadRequest with a false flag for a
 * missing row, an empty table or a caught exception. For errors, the caller gets the database
 * error text itself. Inserts and updates are wrapped in an explicit transaction committed after
 * saving and rolled back on failure. Deletes and reads rely on SaveChangesAsync alone.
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
    public  class PartyMasterRepo : IPartyMasterRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<PartyMasterRepo> _logger;
        /// <summary>
        /// Shared placeholder passed as response data whenever no entity is returned, on success or
        /// failure.
        /// </summary>
        object objEmpty = new object();

        public PartyMasterRepo(
        IMapper mapper,
        AppicationContext context,
        ILogger<PartyMasterRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;

        }

        public async Task<ApiResponse<string>> AddPartyMaster(PartyMaster obj)
        {
            string msg = string.Empty;

            // Begun outside the try so the catch can still reach it for rollback.
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {

                var data = _mapper.Map<Models.PartyMaster>(obj);
                _context.PartyMaster.Add(data);
                // The INSERT is sent here, so a primary-key or unique-index violation surfaces
                // from this call.
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Success, MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // EF Core wraps the provider exception, so the inner message is preferred. This
                // text is what the caller receives, whichever branch below matches.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                if (errorMsg.Contains("PK_PartyMaster"))
                {

                }
                else if (errorMsg.Contains("IX_PartyMaster_partyName_gstin"))
                {
                }

                // Rolls back before logging so the failed insert leaves nothing behind.
                await transaction.RollbackAsync();

                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Failure, objEmpty);
            }
        }


        public async Task<ApiResponse<string>> DeletePartyMaster(int partyId)
        {
            try
            {
                // Looked up by partyId without tracking. Remove attaches the detached entity as
                // Deleted, and the save deletes by key without an explicit transaction.
                var data = _context.PartyMaster.AsNoTracking().FirstOrDefault(r => r.partyId == partyId);
                if (data == null)
                {
                    // A party that does not exist yields BadRequest with Message.NotFound.
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                _context.PartyMaster.Remove(data);
                await _context.SaveChangesAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Delete, MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // Delete and read failures are returned but not logged; only Add and Update call
                // the logger.
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<IList<PartyMaster>>> GetAllPartyMaster()
        {
            try
            {

                // Parties come back sorted by partyName ascending. An empty table is reported as a
                // failure, not as an empty success list.
                var q = await _context.PartyMaster.OrderBy(o => o.partyName).ToListAsync();
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<PartyMaster>>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                var vm = _mapper.Map<List<Models.PartyMaster>, List<PartyMaster>>(q);
                return new ApiResponse<IList<PartyMaster>>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, vm);


            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<PartyMaster>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<PartyMaster>> GetPartyMasterById(int partyId)
        {
            try
            {

                // Loads every row with this partyId and maps only the first.
                var data = await _context.PartyMaster.Where(w => w.partyId == partyId).ToListAsync();
                if (data == null || data.Count == 0)
                {
                    return new ApiResponse<PartyMaster>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                var vm = _mapper.Map<PartyMaster>(data.First());
                return new ApiResponse<PartyMaster>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, vm);

            }
            catch (Exception ex)
            {
                return new ApiResponse<PartyMaster>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }


        public async Task<ApiResponse<string>> UpdatePartyMaster(PartyMaster obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // An existence check only. The untracked read leaves the mapped entity free to be
                // attached by Update without a duplicate-key tracking conflict.
                var data = _context.PartyMaster.AsNoTracking().FirstOrDefault(u => u.partyId == obj.partyId);
                if (data == null)
                {

                    // No commit happens on this path; the transaction is rolled back when the
                    // using declaration disposes it.
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                else
                {
                    var model = _mapper.Map<Models.PartyMaster>(obj);
                    // Every mapped column is written from obj, so a caller sending a partial
                    // object overwrites the stored fields it left unset.
                    _context.PartyMaster.Update(model);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Update, MessageType.Success, objEmpty);
                }


            }
            catch (Exception ex)
            {
                // Rolled back first; the raw database message is then logged and returned.
                await transaction.RollbackAsync();

                _logger.LogError(ex, "An error occurred while update a booth.");

                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }
    }
}
