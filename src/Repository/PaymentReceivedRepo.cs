/*
 * Maintains PaymentReceived rows and lists invoices that still await payment, all through the
 * shared application context. Add, Update, Delete and GetById map between the domain
 * PaymentReceived and Models.PaymentReceived with AutoMapper. GetAllPaymentReceived differs: it
 * runs raw SQL straight into PaymentReceivedList rows with no mapping. Every method returns an
 * ApiResponse: OK with a true flag on success, or BadRequest with a false flag for missing rows,
 * empty results and caught exceptions. Add and Update run inside an explicit transaction that is
 * rolled back on failure.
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
    public class PaymentReceivedRepo : IPaymentReceivedRepo
    {
        private readonly IMapper _mapper;
        private readonly AppicationContext _context;
        private readonly ILogger<PaymentReceivedRepo> _logger;
        /// <summary>
        /// Placeholder passed as response data for every result that carries no entity.
        /// </summary>
        object objEmpty = new object();

        public PaymentReceivedRepo(
        IMapper mapper,
        AppicationContext context,
        ILogger<PaymentReceivedRepo> logger)
        {
            _mapper = mapper;
            _context = context;
            _logger = logger;

        }

        public async Task<ApiResponse<string>> AddPaymentReceived(PaymentReceived obj)
        {
            string msg = string.Empty;

            // Declared before the try so the catch can roll it back; disposed when the method
            // exits.
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {

                var data = _mapper.Map<Models.PaymentReceived>(obj);
                _context.PaymentReceived.Add(data);
                await _context.SaveChangesAsync();
                await transaction.CommitAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Success, MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                // Inner message first, since EF Core wraps the provider error. This text goes back
                // to the caller unchanged.
                var errorMsg = ex.InnerException?.Message ?? ex.Message;
                if (errorMsg.Contains("PK_PaymentReceived"))
                {

                }

                // Rolls back the failed insert before logging.
                await transaction.RollbackAsync();

                _logger.LogError(ex, "An error occurred while adding a booth.");
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, errorMsg, MessageType.Failure, objEmpty);
            }
        }


        public async Task<ApiResponse<string>> DeletePaymentReceived(int id)
        {
            try
            {
                // Untracked lookup by Id. Remove attaches it as Deleted, and the save issues a
                // delete by key with no explicit transaction.
                var data = _context.PaymentReceived.AsNoTracking().FirstOrDefault(r => r.Id == id);
                if (data == null)
                {
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                _context.PaymentReceived.Remove(data);
                await _context.SaveChangesAsync();
                return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Delete, MessageType.Success, objEmpty);
            }
            catch (Exception ex)
            {
                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<IList<PaymentReceivedList>>> GetAllPaymentReceived()
        {
            try
            {
                // Starts from PFIissued and inner-joins party, terms, invoice details and
                // ship-via, so a PFI lacking any of these is dropped. The NOT IN filter keeps only
                // invoices with no PaymentReceived row, so every pr column in the output is NULL.
                // Grouping gives one row per invoice and descriptive values, with pfiAmt the
                // largest ubTotal: detail rows of 100 and 250 give 250. SqlQueryRaw fills
                // PaymentReceivedList by column name, so each alias must match a property.
                var data = await _context.Database.SqlQueryRaw<PaymentReceivedList>(@"select  sh.[shipViaName],tr.TaxType,pm.[partyShName],pm.gstin,it.inVno,it.[invDate],max(it.ubTotal) as pfiAmt, 
pr.Id,pr.JsDate,pr.jdate,pr.PInv,pr.PInvDate,pr.BankFor,pr.BankAmt,pr.Remark
from PFIissued pf inner join PartyMaster pm  on pf.partyId=pm.partyId
inner join Terms tr on pf.taxTypeId=tr.Id
inner join InvDetails it on pf.pFInv=it.pFInv
inner join ShipVia sh on pf.shipViaId=sh.Id
left join PaymentReceived pr on pr.inVNo=it.inVno
where it.inVno not in(select  InVNo from PaymentReceived)
group by sh.[shipViaName],tr.TaxType,pm.[partyShName],pm.gstin,it.inVno,it.[invDate],
pr.Id,pr.JsDate,pr.jdate,pr.PInv,pr.PInvDate,pr.BankFor,pr.BankAmt,pr.Remark").ToListAsync();
                // No unpaid invoices is reported as failure with Message.NotFound, not as an empty
                // success list.
                if (data.Count == 0)
                {
                    return new ApiResponse<IList<PaymentReceivedList>>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }

                // The rows are returned as read; no AutoMapper step applies here.
                return new ApiResponse<IList<PaymentReceivedList>>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, data);

            }
            catch (Exception ex)
            {
                return new ApiResponse<IList<PaymentReceivedList>>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }

        public async Task<ApiResponse<PaymentReceived>> GetPaymentReceivedById(int id)
        {
            try
            {

                // All rows with this Id are fetched; only the first is mapped.
                var data = await _context.PaymentReceived.Where(w => w.Id == id).ToListAsync();
                if (data == null || data.Count == 0)
                {
                    return new ApiResponse<PaymentReceived>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                var vm = _mapper.Map<PaymentReceived>(data.First());
                return new ApiResponse<PaymentReceived>(HttpStatusCode.OK, true, Message.Retrive, MessageType.Success, vm);

            }
            catch (Exception ex)
            {
                return new ApiResponse<PaymentReceived>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }


        public async Task<ApiResponse<string>> UpdatePaymentReceived(PaymentReceived obj)
        {
            using var transaction = await _context.Database.BeginTransactionAsync();
            try
            {
                // Existence check only, read untracked so Update can attach the mapped entity
                // under the same key without a tracking conflict.
                var data = _context.PaymentReceived.AsNoTracking().FirstOrDefault(u => u.Id == obj.Id);
                if (data == null)
                {

                    // This path never commits; disposing the transaction at method exit rolls it
                    // back.
                    return new ApiResponse<string>(HttpStatusCode.BadRequest, false, Message.NotFound, MessageType.Failure, objEmpty);
                }
                else
                {
                    var model = _mapper.Map<Models.PaymentReceived>(obj);
                    // All mapped properties are marked modified, so every stored column takes
                    // obj's value.
                    _context.PaymentReceived.Update(model);
                    await _context.SaveChangesAsync();
                    await transaction.CommitAsync();
                    return new ApiResponse<string>(HttpStatusCode.OK, true, Message.Update, MessageType.Success, objEmpty);
                }


            }
            catch (Exception ex)
            {
                // Rolls back, then logs and returns the raw database message.
                await transaction.RollbackAsync();

                _logger.LogError(ex, "An error occurred while update a booth.");

                return new ApiResponse<string>(HttpStatusCode.BadRequest, false, ex.InnerException?.Message ?? ex.Message, MessageType.Failure, objEmpty);
            }
        }



    }
}
