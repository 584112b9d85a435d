/*
 * Stores, reads and changes quotation headers and their item lines through one Entity Framework
 * context, mapping between domain and storage models with AutoMapper. Every write method opens a
 * database transaction, saves and commits. Every method catches exceptions and returns a
 * BadRequest ApiResponse instead of throwing. Reads and deletes find a header by its vNo and
 * finYear pair, and updates find it by Id. Ledger lines are tied to a header by the same vNo and
 * finYear pair. Adding or fully updating a quotation clears the dispatch, delivery and PO dates,
 * which UpdateDispatch and UpdateExecution later fill in and UpdateStatus resets.
 */
using Repository.dbContect;
using Domain;
using Domain.Shared.Enums;
using Microsoft.EntityFrameworkCore;
using AutoMapper;
using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using InterfaceManager.RepositoryInterface;
using Repository.Models;

namespace Repository.Repository
{
    public class QuotationRepo : IQuotationRepo
    {

        private readonly IMapper _mapper;
        /// <summary>
        /// Every method reads and writes through this single context, so transactions and change
        /// tracking are shared by all calls made on the same repository instance.
        /// </summary>
        private readonly AppicationContext _context;
        private readonly ILogger<QuotationRepo> _logger;
        /// <summary>
        /// A placeholder passed as the data argument of every response that carries no payload; one
        /// instance serves the repository's whole lifetime.
        /// </summary>
        object objEmpty = new object();
        public QuotationRepo(IMapper mapper, AppicationContext context, ILogger<QuotationRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;
        }
        /// <summary>
        /// Inserts the mapped quotation in its own transaction and returns msg002 on success.
        /// </summary>
        public async Task<ApiResponse<string>> AddQuotation(Domain.Quotation obj)
        {
            string msg = string.Empty;
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var qt = _mapper.Map<Domain.Quotation, Models.Quotation>(obj);
                // These three dates are forced to null whatever the caller sent, so a new
                // quotation always starts undispatched, undelivered and without a PO date.
                qt.dispatchDate = null;
                qt.deliveredDate = null;
                qt.poDate = null;
                _context.Quotation.Add(qt);

                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg002), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // The inner exception is preferred because Entity Framework wraps the database's
                // constraint error, and the constraint name appears in that inner text.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                // Constraint names are matched as substrings of the error text. An error that
                // matches none of them leaves msg empty, so the BadRequest carries an empty
                // message.
                if (errorMsg.Contains("PK_Quotation"))
                {
                    msg = "Duplicate entry not allowed...!";
                }
                else if (errorMsg.Contains("IX_Quotation_vNo_finYear"))
                {
                    msg = "This record already exist....! ";
                }
                else if (errorMsg.Contains("IX_QuotationLedger_vNo_finYear"))
                {
                    msg = "This record already exist....! ";
                }
                else if (errorMsg.Contains("FK_Quotation_PartyMaster_partyId"))
                {
                    msg = "Invalid Party. Please select a valid one.";
                }
                else if (errorMsg.Contains("PK_QuotationLedger"))
                {
                    msg = "Duplicate entry not allowed...!";
                }
                else if (errorMsg.Contains("FK_QuotationLedger_ItemMaster_itemId"))
                {
                    msg = "Invalid Item. Please select a valid items.";
                }
                await transaction.RollbackAsync();
                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, MessageType.Error, objEmpty);
            }
        }

        /// <summary>
        /// Deletes a quotation only while its status is "p". Any other status, or no match at all,
        /// returns msg006 as a BadRequest without touching the database.
        /// </summary>
        public async Task<ApiResponse<string>> DeleteQuotation(string vNo, string finYear)
        {
            string msg = string.Empty;
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = _context.Quotation.AsNoTracking().FirstOrDefault(r => r.vNo == vNo && r.finYear == finYear && r.status == "p");

                if (rst == null)
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);

                // The ledger rows are removed and saved before the header, so the foreign key from
                // ledger to quotation does not block the header delete; both saves share one
                // transaction, so a refused header delete keeps its lines.
                var entities = _context.QuotationLedger.AsNoTracking().Where(r => r.vNo == vNo && r.finYear == finYear).ToList();
                if (entities.Count > 0)
                {
                   _context.QuotationLedger.RemoveRange(entities);
                    await _context.SaveChangesAsync();
                }

                // rst was read without tracking; Remove attaches it and marks it deleted, so the
                // delete is issued against its key.
                _context.Quotation.Remove(rst);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg004), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // Any error other than this foreign key returns an empty message.
                if ((ex.InnerException?.Message ?? ex.Message).Contains("FK_QuotationLedger_Quotation_quotationId"))
                {
                    msg = "Quotation is in use and cannot be deleted.";
                }
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, msg, MessageType.Error, objEmpty);
            }

        }

        /// <summary>
        /// Passing exactly "ALL" (case-sensitive) returns every quotation. Any other value keeps
        /// only rows whose status equals it, so "all" or an unknown status simply matches nothing.
        /// </summary>
        public async Task<ApiResponse<IList<Domain.QuotationList>>> GetAllQuotation(string status)
        {
            try
            {
                // Ledger lines and the party are loaded eagerly so that the list mapping can read
                // them without further queries.
                var query = _context.Quotation
                    .Include(i => i.QuotationLedger)
                    .Include(i => i.PartyMaster).OrderBy(o => o.vNo)
                    .AsQueryable();
                if (status != "ALL")
                {
                    query = query.Where(w => w.status == status);
                }
                var rst = await query.ToListAsync();

                // An empty result is reported as a BadRequest with msg006, not as a successful
                // empty list.
                if (rst.Count == 0)
                    return new ApiResponse<IList<QuotationList>>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);

                var amap = _mapper.Map<List<Models.Quotation>, List<Domain.QuotationList>>(rst);

                return new ApiResponse<IList<QuotationList>>(HttpStatusCode.OK, true, (Message.msg005), MessageType.Success, amap);
            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<QuotationList>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Error, objEmpty);
            }
        }

        /// <summary>
        /// Loads the header and its ledger lines for one vNo and finYear pair. The party is not
        /// included here, unlike in GetAllQuotation.
        /// </summary>
        public async Task<ApiResponse<Domain.Quotation>> GetQuotationById(string vNo, string finYear)
        {
            try
            {
                var rst = await _context.Quotation.Include(i => i.QuotationLedger)
                     .Where(w => w.vNo == vNo && w.finYear==finYear).ToListAsync();

                if (rst.Count == 0)
                    return new ApiResponse<Domain.Quotation>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);

                // Only the first matching row is mapped, and the query sets no order on the rows.
                var amap = _mapper.Map<Domain.Quotation>(rst.First());

                return new ApiResponse<Domain.Quotation>(HttpStatusCode.OK, true, (Message.msg005), MessageType.Success, amap);
            }
            catch (Exception ex)
            {
                return new ApiResponse<Domain.Quotation>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Error, objEmpty);
            }
        }

        /// <summary>
        /// Copies only the dispatch date, dispatch remarks and delivered date onto the stored row
        /// found by Id; all other columns keep their stored values.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateDispatch(Domain.Quotation obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = await _context.Quotation.FirstOrDefaultAsync(u => u.Id == obj.Id);
                if (rst == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);
                }

                rst.dispatchDate = obj.dispatchDate;
                rst.dispatchRemarks = obj.dispatchRemarks;
                rst.deliveredDate = obj.deliveredDate;
              
                // Calling Update on an already tracked entity marks every property modified, so
                // the whole row is written back with its loaded values plus the three changes.
                _context.Quotation.Update(rst);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg003), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                _logger.LogError(ex, "Error updating quotation record.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
            }
        }



        /// <summary>
        /// Records the purchase-order outcome by setting the status and all five PO fields from the
        /// caller. The status is taken as given, with no check of the previous one.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateExecution(Domain.Quotation obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = await _context.Quotation.FirstOrDefaultAsync(u => u.Id == obj.Id);
                if (rst == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);
                }

                rst.status = obj.status;
                rst.poNo = obj.poNo;
                rst.poDate = obj.poDate;
                rst.poAmount = obj.poAmount;
                rst.poConfirmationType = obj.poConfirmationType;
                rst.poFile = obj.poFile;
                
                _context.Quotation.Update(rst);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg003), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                _logger.LogError(ex, "Error updating quotation record.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
            }
        }

        /// <summary>
        /// Replaces a quotation in three saves inside one transaction: the header, then removal of
        /// the old lines, then insertion of the new ones. A failure at any step rolls back all
        /// three.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateQuotation(Domain.Quotation obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = await _context.Quotation.FirstOrDefaultAsync(u => u.Id == obj.Id);
                if (rst == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);
                }

                // Mapping onto the tracked instance lets SaveChanges detect the changed columns
                // without an Update call.
                rst = _mapper.Map(obj, rst);                
                rst.dispatchDate = null;
                rst.deliveredDate = null;
                rst.poDate = null;
                await _context.SaveChangesAsync();

                // Old lines are found by the incoming vNo and finYear rather than by quotationId.
                var exists = await _context.QuotationLedger.Where(r=>r.vNo==obj.vNo&&r.finYear==obj.finYear).ToListAsync();
                _context.QuotationLedger.RemoveRange(exists);
                await _context.SaveChangesAsync();

                // Each new line copies the header's key fields from obj and keeps the item's own
                // Id. If obj.QuotationLedger is null the list is empty, so the quotation ends with
                // no lines. For example, three stored lines and two incoming items leave exactly
                // two lines.
                var entity = obj.QuotationLedger?.Select(item => new Models.QuotationLedger
                {
                     Id=item.Id,
                    quotationId = obj.Id,
                    vNo = obj.vNo,
                    vDate = obj.vDate,
                    finYear = obj.finYear,
                    itemId = item.itemId,
                    qty = item.qty,
                    rate=item.rate,
                    amount = item.amount,                   
                    unitId=item.unitId
                }).ToList() ?? new List<Models.QuotationLedger>();
                _context.QuotationLedger.AddRange(entity);
                await _context.SaveChangesAsync();

                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg003), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                _logger.LogError(ex, "Error updating quotation record.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
            }
        }

        /// <summary>
        /// Marks a quotation with the caller's status, change date and reason. Dispatch and PO
        /// fields are left as stored.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateRejection(Domain.Quotation obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = await _context.Quotation.FirstOrDefaultAsync(u => u.Id == obj.Id);
                if (rst == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);
                }

                rst.status = obj.status;
                rst.statusChangeDate = obj.statusChangeDate;
                rst.rejectedReason = obj.rejectedReason;
                _context.Quotation.Update(rst);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg003), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                _logger.LogError(ex, "Error updating quotation record.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
            }
        }


        /// <summary>
        /// Sets the caller's status and wipes dispatch, delivery and PO details back to their empty
        /// values. poFile and the rejection fields are left unchanged.
        /// </summary>
        public async Task<ApiResponse<string>> UpdateStatus(Domain.Quotation obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                var rst = await _context.Quotation.FirstOrDefaultAsync(u => u.Id == obj.Id);
                if (rst == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, (Message.msg006), MessageType.Error, objEmpty);
                }

                // Only a null or empty dispatchRemarks lets the reset proceed; filled dispatch
                // details return a BadRequest.
                if (!string.IsNullOrEmpty(rst.dispatchRemarks))
                {
                    var errorMsg = "Dispatch details already exist for this record.";
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
                }

                rst.status = obj.status;
                rst.dispatchDate = null;
                rst.deliveredDate = null;
                // An empty string, not null, is stored here; IsNullOrEmpty still treats it as
                // empty, so a later call passes the check again.
                rst.dispatchRemarks = "";
                rst.poNo = "";
                rst.poDate = null;
                rst.poConfirmationType = "";
                // poAmount is reset to zero, because the decimal column is given no null here.
                rst.poAmount = 0.0m;
                // The entity is tracked, so the changed properties are saved without an Update
                // call.
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();

                return new ApiResponse<string>(HttpStatusCode.OK, true, (Message.msg003), MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                await transaction.RollbackAsync();
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                _logger.LogError(ex, "Error updating quotation record.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Error, objEmpty);
            }
        }
    }
}
