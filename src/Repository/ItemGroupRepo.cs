/*
 * Creates, reads, updates and deletes item groups in the ItemGroup table, using AutoMapper to
 * convert between Domain.ItemGroup and Models.ItemGroup. Each method catches its own exceptions
 * and returns an ApiResponse with an HTTP status, a success flag, a message and a payload. Add and
 * update run inside explicit transactions, while delete and the two reads do not. Constraint
 * violations are found by searching the database error text for constraint names, and these become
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
    public class ItemGroupRepo : IItemGroupRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<ItemGroupRepo> _logger = null;
        /// <summary>
        /// Payload of every response here that carries no data, including all failures.
        /// </summary>
        private object objEmpty = new Object();
        public ItemGroupRepo(IMapper mapper, AppicationContext context, ILogger<ItemGroupRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }


        public async Task<ApiResponse<string>> AddItemGroup(Domain.ItemGroup obj)
        {
            string msg = string.Empty;
            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var ent = _mapper.Map<Domain.ItemGroup, Models.ItemGroup>(obj);
                _context.ItemGroup.Add(ent);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.saveMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
            }
            catch (Exception ex)
            {
                // The provider's error normally sits in the InnerException of EF Core's update
                // exception, so its text is checked first.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                // The first matching constraint name picks the message. PK_ItemGroup means the key
                // already exists, and IX_ItemGroup_itemGroupName means the name is already used.
                // Any other error leaves msg empty, so the response carries an empty message.
                if (errorMsg.Contains("PK_ItemGroup"))
                {
                    msg = "Duplicate entry not allowed...!";
                }
                else if (errorMsg.Contains("IX_ItemGroup_itemGroupName"))
                {
                    msg = "This record already exist....! ";
                }
                // The rollback comes before logging, and finally still disposes the transaction.
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, Domain.Shared.Enums.MessageType.error,objEmpty);
            }
            finally
            {
                transaction?.Dispose();
            }
        }

        public async Task<ApiResponse<string>> DeleteItemGroup(int itemGroupId)
        {
            string msg = string.Empty;
            try
            {
                // The row is read without tracking. Remove then attaches this detached instance
                // and marks it Deleted, and SaveChangesAsync issues the delete for that key.
                var data = _context.ItemGroup.AsNoTracking().FirstOrDefault(r => r.itemGroupId == itemGroupId);
                // A missing id is reported as BadRequest with noDataMsg, not as a successful
                // delete.
                if (data == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                _context.ItemGroup.Remove(data);
                await _context.SaveChangesAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.deleteMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
            }
            catch (Exception ex)
            {
                // A violation of FK_ItemMaster_ItemGroup_itemGroupId means an item still refers to
                // this group. Other failures return an empty message.
                if ((ex.InnerException?.Message ?? ex.Message).Contains("FK_ItemMaster_ItemGroup_itemGroupId"))
                {
                    msg = "Item group is in use and cannot be deleted.";
                }
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
        }

        public async Task<ApiResponse<IList<Domain.ItemGroup>>> GetAllItemGroup()
        {
            try
            {
                // The sort happens in the database query.
                var q = await _context.ItemGroup.OrderBy(o => o.itemGroupName).ToListAsync();
                // An empty table is reported as a failed BadRequest with noDataMsg, not as a
                // successful empty list.
                if (q.Count == 0)
                {
                    return new ApiResponse<IList<Domain.ItemGroup>>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                var ent = _mapper.Map<List<Models.ItemGroup>, List<Domain.ItemGroup>>(q);
                return new ApiResponse<IList<Domain.ItemGroup>>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.getMsg, Domain.Shared.Enums.MessageType.success, ent);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<Domain.ItemGroup>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }

        }

        public async Task<ApiResponse<Domain.ItemGroup>> GetItemGroupById(int itemGroupId)
        {
            try
            {
                // Matching rows are loaded as a list, and the first one is mapped to the domain
                // type.
                var ent = await _context.ItemGroup.Where(w => w.itemGroupId == itemGroupId).
                    ToListAsync();
                if (ent == null || ent.Count == 0)
                {
                    return new ApiResponse<Domain.ItemGroup>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg, Domain.Shared.Enums.MessageType.error, objEmpty);
                }
                var rootObjts = _mapper.Map<Domain.ItemGroup>(ent.First());
                return new ApiResponse<Domain.ItemGroup>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.getMsg, Domain.Shared.Enums.MessageType.success, rootObjts);
            }
            catch (Exception ex)
            {
                return new ApiResponse<Domain.ItemGroup>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
        }

        public async Task<ApiResponse<string>> UpdateItemGroup(Domain.ItemGroup obj)
        {
            var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // The existence check runs without tracking, so the context holds no instance with
                // this key when Update attaches the newly mapped entity. Update marks every
                // property Modified, so all columns are overwritten with the values in obj.
                if (_context.ItemGroup.AsNoTracking().FirstOrDefault(u => u.itemGroupId == obj.itemGroupId) != null)
                {
                    var ent = _mapper.Map<Domain.ItemGroup, Models.ItemGroup>(obj);
                    _context.ItemGroup.Update(ent);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Domain.Shared.Enums.Message.updateMsg, Domain.Shared.Enums.MessageType.success, objEmpty);
                }
                // For an unknown id this returns without committing, and disposing the uncommitted
                // transaction in finally rolls it back.
                return new ApiResponse<String>(HttpStatusCode.BadRequest, false, Domain.Shared.Enums.Message.noDataMsg,Domain.Shared.Enums.MessageType.error, objEmpty);
               
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while update a booth.");
                // Unlike AddItemGroup, this returns the raw database message rather than a
                // translated one.
                return new ApiResponse<String>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, Domain.Shared.Enums.MessageType.error, objEmpty);
            }
            finally
            {
                transaction?.Dispose();
            }
        }
    }
}
