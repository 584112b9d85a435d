/*
 * Declares quotation calls keyed by vNo and finYear, with separate updates for each lifecycle
 * step.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Quotations and their lifecycle; implemented by Repository.Repository.QuotationRepo.
    /// </summary>
    public interface IQuotationRepo
    {
        Task<ApiResponse<string>> AddQuotation(Quotation obj);
        Task<ApiResponse<string>> DeleteQuotation(string vNo, string finYear);
        /// <summary>
        /// The example passes "ALL" as the status.
        /// </summary>
        Task<ApiResponse<IList<QuotationList>>> GetAllQuotation(string status);
        Task<ApiResponse<Quotation>> GetQuotationById(string vNo, string finYear);
        /// <summary>
        /// Dispatch, execution, rejection and status each have their own update call, apart from
        /// UpdateQuotation.
        /// </summary>
        Task<ApiResponse<string>> UpdateDispatch(Quotation obj);
        Task<ApiResponse<string>> UpdateExecution(Quotation obj);
        Task<ApiResponse<string>> UpdateQuotation(Quotation obj);
        Task<ApiResponse<string>> UpdateRejection(Quotation obj);
        Task<ApiResponse<string>> UpdateStatus(Quotation obj);
    }
}
