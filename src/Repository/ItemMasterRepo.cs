/*
 * Creates, reads, updates and deletes items in the ItemMaster table, using AutoMapper to convert
 * between Domain.ItemMaster and Models.ItemMaster. Each method catches its own exceptions and
 * returns an ApiResponse with status, success flag, message and payload. Add and update use
 * explicit transactions, while delete and the reads do not. When adding, violations of the primary
 * key, of the IX_ItemMaster_itemName index and of the foreign keys to ItemGroup and Unit become
 * readable messages.
 */
using AutoMapper;
using Domain;
using InterfaceManager.RepositoryInterface;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using Repository.dbContect;
using Repository.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace Repository.Repository
{
    public class ItemMasterRepo : IItemMasterRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<ItemMasterRepo> _logger = null;
        /// <summary>
        /// Payload of every response here that carries no data, including all failures.
        /// </summary>
        private object objEmpty = new Object();
        public ItemMasterRepo(IMapper mapper, AppicationContext context, ILogger<ItemMasterRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }


        public async Task<ApiResponse<string>> AddItemMaster(Domain.ItemMaster obj)
        {
            string msg = string.Empty;
            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var ent = _mapper.Map<Domain.ItemMaster, Models.ItemMaster>(obj);
                _context.ItemMaster.Add(ent);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.saveMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
            }
            catch (Exception ex)
            {
                // The provider's error is taken from the InnerException when one is present,
                // otherwise from the exception itself.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                // The checks run in the order shown and the first match wins. For example, an item
                // whose itemGroupId has no ItemGroup row fails with text containing
                // FK_ItemMaster_ItemGroup_itemGroupId, and msg becomes "Item group id not exist!".
                // Unmatched errors leave msg empty.
                if (errorMsg.Contains("PK_ItemMaster"))
                {
                    msg = "Duplicate id not allowed...!";
                }
                else if (errorMsg.Contains("IX_ItemMaster_itemName"))
                {
                    msg = "Item name already exist....! ";
                }
                else if(errorMsg.Contains("FK_ItemMaster_ItemGroup_itemGroupId"))
                {
                    msg = "Item group id not exist!";
                }
                else if (errorMsg.Contains("FK_ItemMaster_Unit_unitId"))
                {
                    msg = "Unit id not exist!";
                }
                // The rollback comes before logging, and the finally block disposes the
                // transaction on every path.
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
            finally
            {
                transaction?.Dispose();
            }
        }

        public async Task<ApiResponse<string>> DeleteItemMaster(int itemId)
        {
            try
            {
                // The untracked row is attached and marked Deleted by Remove, and the delete runs
                // without an explicit transaction.
                var data = _context.ItemMaster.AsNoTracking().FirstOrDefault(r => r.itemId == itemId);
                // A missing id is reported as BadRequest with noDataMsg.
                if (data == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                _context.ItemMaster.Remove(data);
                await _context.SaveChangesAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.deleteMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
            }
            catch (Exception ex)
            {
                // No constraint names are translated here, so any delete failure returns the raw
                // database text.
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
        }

        public async Task<ApiResponse<IList<Domain.ItemMaster>>> GetAllItemMaster()
        {
            try
            {
                // Items come back sorted by itemName, and the sort runs in the database query.
                var q = await _context.ItemMaster.OrderBy(o => o.itemName).ToListAsync();
                // No rows is treated as a failure: BadRequest with noDataMsg instead of an empty
                // list.
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<Domain.ItemMaster>>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                var ent = _mapper.Map<List<Models.ItemMaster>, List<Domain.ItemMaster>>(q);
                return new ApiResponse<IList<Domain.ItemMaster>>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.getMsg, Domain.Shared.Enums.MessageType.success, ent);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<Domain.ItemMaster>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }

        }

        public async Task<ApiResponse<Domain.ItemMaster>> GetItemMasterById(int itemId)
        {
            try
            {
                // Matching rows are loaded as a list, and only the first is mapped and returned.
                var ent = await _context.ItemMaster.Where(w => w.itemId == itemId).
                    ToListAsync();
                if (ent == null || ent.Count == 0)
                {
                    return new ApiResponse<Domain.ItemMaster>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                var rootObjts = _mapper.Map<Domain.ItemMaster>(ent.First());
                return new ApiResponse<Domain.ItemMaster>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.getMsg, Domain.Shared.Enums.MessageType.success, rootObjts);
            }
            catch (Exception ex)
            {
                return new ApiResponse<Domain.ItemMaster>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
        }

        public async Task<ApiResponse<string>> UpdateItemMaster(Domain.ItemMaster obj)
        {
            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Checking without tracking keeps the context free of an instance with the same
                // key, so Update can attach the mapped entity without a key conflict. All of its
                // columns are then written from obj.
                if (_context.ItemMaster.AsNoTracking().FirstOrDefault(u => u.itemId == obj.itemId) != null)
                {
                    var ent = _mapper.Map<Domain.ItemMaster, Models.ItemMaster>(obj);
                    _context.ItemMaster.Update(ent);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.updateMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
                }
                // When no item has this id, the method returns without committing, and finally
                // disposes the open transaction, which rolls it back.
                return new ApiResponse<String>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);

            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while update a booth.");
                // Update failures, such as a foreign key violation, return the raw database
                // message rather than a translated one.
                return new ApiResponse<String>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
            finally
            {
                transaction?.Dispose();
            }
        }
    }
}
