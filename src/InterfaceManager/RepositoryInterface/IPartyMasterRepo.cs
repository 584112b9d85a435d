/*
 * Declares add, delete, list, get-by-id and update calls for parties.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Parties; implemented by Repository.Repository.PartyMasterRepo.
    /// </summary>
    public interface IPartyMasterRepo
    {
        /// <summary>
        /// No id comes back. Callers list parties and match by name to get partyId.
        /// </summary>
        Task<ApiResponse<string>> AddPartyMaster(PartyMaster obj);
        Task<ApiResponse<string>> DeletePartyMaster(int partyId);
        Task<ApiResponse<IList<PartyMaster>>> GetAllPartyMaster();
        /// <summary>
        /// Data holds one PartyMaster, which callers cast back.
        /// </summary>
        Task<ApiResponse<PartyMaster>> GetPartyMasterById(int partyId);
        Task<ApiResponse<string>> UpdatePartyMaster(PartyMaster obj);
    }
}
