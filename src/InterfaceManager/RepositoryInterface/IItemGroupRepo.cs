/*
 * Declares add, delete, list, get-by-id and update calls for item groups.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Domain;

namespace InterfaceManager.RepositoryInterface
{
    /// <summary>
    /// Item groups; implemented by Repository.Repository.ItemGroupRepo.
    /// </summary>
    public interface IItemGroupRepo
    {
        /// <summary>
        /// No id comes back. Callers find it by listing and matching the name.
        /// </summary>
        Task<ApiResponse<string>> AddItemGroup(ItemGroup obj);
        Task<ApiResponse<string>> DeleteItemGroup(int itemGroupId);
        /// <summary>
        /// Data holds an IList&lt;ItemGroup&gt;, which callers cast back.
        /// </summary>
        Task<ApiResponse<IList<ItemGroup>>> GetAllItemGroup();
        Task<ApiResponse<ItemGroup>> GetItemGroupById(int itemGroupId);
        Task<ApiResponse<string>> UpdateItemGroup(ItemGroup obj);
    }
}
