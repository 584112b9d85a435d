/*
 * Wraps DAL.SubCategory calls for sub-categories: each method awaits the matching data-layer call
 * and returns its result serialized to JSON by JsonConvert.SerializeObject. The static class holds
 * no state.
 */
using Entity;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Repository
{
    public static class SubCategory
    {
        public static async Task<string> GetAllSubCategories(SubCategorySearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.SubCategory.GetAllSubCategories(objSearch));
        }
        public static async Task<string> GetSubCategoryByID(int SubCategoryID)
        {
            return JsonConvert.SerializeObject(await DAL.SubCategory.GetSubCategoryByID(SubCategoryID));
        }
        public static async Task<string> AddEditSubCategory(Entity.SubCategory objSubCategory)
        {
            return JsonConvert.SerializeObject(await DAL.SubCategory.AddEditSubCategory(objSubCategory));
        }
        /// <summary>
        /// The public name differs from the wrapped DAL.SubCategory.MarkSubCategoryActive. The
        /// whole entity is forwarded, unlike the Seller counterpart, which takes an explicit flag.
        /// </summary>
        public static async Task<string> MarkSubCategoryActiveInActive(Entity.SubCategory objSubCategory)
        {
            return JsonConvert.SerializeObject(await DAL.SubCategory.MarkSubCategoryActive(objSubCategory));
        }
        public static async Task<string> DeleteSubCategory(Entity.SubCategory objSubCategory)
        {
            return JsonConvert.SerializeObject(await DAL.SubCategory.DeleteSubCategory(objSubCategory));
        }
    }
}
