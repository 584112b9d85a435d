/*
 * Declares calls for payment records plus a list of unpaid invoices.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Payments received and the unpaid invoices; implemented by Repository.Repository.PaymentReceivedRepo.
    /// </summary>
    public interface IPaymentReceivedRepo
    {
        /// <summary>
        /// The tests expect an unsuccessful response, not an exception, for null.
        /// </summary>
        Task<ApiResponse<string>> AddPaymentReceived(PaymentReceived obj);
        Task<ApiResponse<string>> DeletePaymentReceived(int id);
        /// <summary>
        /// This returns PaymentReceivedList rows, not PaymentReceived, so it cannot be used to find
        /// a new payment's Id.
        /// </summary>
        Task<ApiResponse<IList<PaymentReceivedList>>> GetAllPaymentReceived();
        Task<ApiResponse<PaymentReceived>> GetPaymentReceivedById(int id);
        Task<ApiResponse<string>> UpdatePaymentReceived(PaymentReceived obj);
    }
}
