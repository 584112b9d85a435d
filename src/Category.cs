/*
 * Category administration in a static class: each method forwards a search model, an ID or an
 * Entity.Category to DAL.Category and returns the awaited result as Newtonsoft JSON. The Entity.
 * prefix is needed because inside this class the bare name Category binds to the class itself.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class Category
    {
        public static async Task<string> GetAllCategories(CategorySearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Category.GetAllCategories(objSearch));
        }
        public static async Task<string> GetCategoryByID(int CategoryID)
        {
            return JsonConvert.SerializeObject(await DAL.Category.GetCategoryByID(CategoryID));
        }
        public static async Task<string> AddEditCategory(Entity.Category objCategory)
        {
            return JsonConvert.SerializeObject(await DAL.Category.AddEditCategory(objCategory));
        }
        /// <summary>
        /// There is no separate flag argument; DAL.Category.MarkCategoryActive receives only the
        /// category object.
        /// </summary>
        public static async Task<string> MarkCategoryActiveInActive(Entity.Category objCategory)
        {
            return JsonConvert.SerializeObject(await DAL.Category.MarkCategoryActive(objCategory));
        }
        public static async Task<string> DeleteCategory(Entity.Category objCategory)
        {
            return JsonConvert.SerializeObject(await DAL.Category.DeleteCategory(objCategory));
        }
    }
}
