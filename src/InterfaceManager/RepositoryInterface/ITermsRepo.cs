/*
 * Declares add, delete, list, get-by-id and update calls for terms blocks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Terms; implemented by Repository.Repository.TermsRepo.
    /// </summary>
    public interface ITermsRepo
    {
        /// <summary>
        /// No id comes back. Callers list the terms to find it.
        /// </summary>
        Task<ApiResponse<string>> AddTerms(Terms obj);
        Task<ApiResponse<string>> DeleteTerms(int termsId);
        Task<ApiResponse<IList<Terms>>> GetAllTerms();
        Task<ApiResponse<Terms>> GetTermsById(int termsId);
        Task<ApiResponse<string>> UpdateTerms(Terms obj);
    }
}
