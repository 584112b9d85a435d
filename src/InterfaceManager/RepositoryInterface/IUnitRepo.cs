/*
 * Declares add, delete, list, get-by-id and update calls for units.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Units; implemented by Repository.Repository.UnitRepo.
    /// </summary>
    public interface IUnitRepo
    {
        /// <summary>
        /// No id comes back. Callers list the units and match by name.
        /// </summary>
        Task<ApiResponse<string>> AddUnit(Unit obj);
        Task<ApiResponse<string>> DeleteUnit(int unitId);
        Task<ApiResponse<IList<Unit>>> GetAllUnit();
        Task<ApiResponse<Unit>> GetUnitById(int unitId);
        Task<ApiResponse<string>> UpdateUnit(Unit obj);
    }
}
