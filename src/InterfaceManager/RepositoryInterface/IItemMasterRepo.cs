/*
 * Declares add, delete, list, get-by-id and update calls for items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Items; implemented by Repository.Repository.ItemMasterRepo.
    /// </summary>
    public interface IItemMasterRepo
    {
        /// <summary>
        /// The item carries itemGroupId and unitId, so the group and unit are looked up before an
        /// item is added.
        /// </summary>
        Task<ApiResponse<string>> AddItemMaster(ItemMaster obj);
        Task<ApiResponse<string>> DeleteItemMaster(int itemId);
        Task<ApiResponse<IList<ItemMaster>>> GetAllItemMaster();
        Task<ApiResponse<ItemMaster>> GetItemMasterById(int itemId);
        Task<ApiResponse<string>> UpdateItemMaster(ItemMaster obj);
    }
}
