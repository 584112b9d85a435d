/*
 * Declares add, delete, list, get-by-id and update calls for proforma invoices.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Proforma invoices issued; implemented by Repository.Repository.PFIissuedRepo.
    /// </summary>
    public interface IPFIissuedRepo
    {
        Task<ApiResponse<string>> AddPFIissued(PFIissued obj);
        Task<ApiResponse<string>> DeletePFIissued(int id);
        /// <summary>
        /// Tests find a new invoice's Id here by its pfiNo.
        /// </summary>
        Task<ApiResponse<IList<PFIissued>>> GetAllPFI();
        /// <summary>
        /// The tests expect BadRequest with Message.NotFound for an unknown id.
        /// </summary>
        Task<ApiResponse<PFIissued>> GetPFIissuedById(int id);
        Task<ApiResponse<string>> UpdatePFIissued(PFIissued obj);
    }
}
