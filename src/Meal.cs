/*
 * Meal-item administration in a static class: each method awaits a single DAL.Meal call, several
 * under a different name such as GetAllMealItems or AddEditMealItem, and returns the result
 * serialized to JSON. Entity.Meal is qualified because inside this class the bare name means the
 * class itself.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class Meal
    {
        public static async Task<string> GetAllMeals(MealSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.GetAllMealItems(objSearch));
        }
        public static async Task<string> GetMealItemByID(int mealID)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.GetMealItemByID(mealID));
        }
        public static async Task<string> AddEditMeal(Entity.Meal objMeal)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.AddEditMealItem(objMeal));
        }
        /// <summary>
        /// Forwards to DAL.Meal.MarkMealActive; there is no separate flag argument, only the meal
        /// object.
        /// </summary>
        public static async Task<string> MarkMealActiveInActive(Entity.Meal objMeal)
        {
            
            return JsonConvert.SerializeObject(await DAL.Meal.MarkMealActive(objMeal));
        }
        /// <summary>
        /// Featured and speciality marks each have their own DAL.Meal call, and both take the full
        /// meal object.
        /// </summary>
        public static async Task<string> MarkMealFeatured(Entity.Meal objMeal)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.MarkMealFeatured(objMeal));
        }
        public static async Task<string> MarkMealSpeciality(Entity.Meal objMeal)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.MarkMealSpeciality(objMeal));
        }
        public static async Task<string> DeleteMeal(Entity.Meal objMeal)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.DeleteMeal(objMeal));
        }
        public static async Task<string> GetAllSellerMeals(MealSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.GetAllSellerMeals(objSearch));
        }
        /// <summary>
        /// Add-ons are fetched by sub-category ID rather than by meal ID.
        /// </summary>
        public static async Task<string> GetAllAddOns(int subCatID)
        {
            return JsonConvert.SerializeObject(await DAL.Meal.GetAllAddOns(subCatID));
        }
    }
}
