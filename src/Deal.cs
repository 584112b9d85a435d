/*
 * Deal listing and maintenance in a static class: each method awaits one DAL.Deal call and returns
 * that result as a Newtonsoft JSON string, with no checks or changes on the way in or out.
 * Entity.Deal is qualified because the bare name would bind to this class.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class Deal
    {
        public static async Task<string> GetAllDeals(DealSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.GetAllDeals(objSearch));
        }
        public static async Task<string> GetDealByID(int dealID)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.GetDealByID(dealID));
        }
        public static async Task<string> GetDealItemByID(int dealID)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.GetDealItemByID(dealID));
        }
        /// <summary>
        /// Forwards the profile ID to DAL.Deal.GetSellerMealItems.
        /// </summary>
        public static async Task<string> GetSellerDeal(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.GetSellerMealItems(profileID));
        }
        /// <summary>
        /// fullName is passed on to DAL.Deal.AddEditDeal alongside the deal object.
        /// </summary>
        public static async Task<string> AddEditDeal(Entity.Deal objDeal, string fullName)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.AddEditDeal(objDeal, fullName));
        }
        public static async Task<string> MarkDealActive(Entity.Deal objDeal)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.MarkDealActive(objDeal));
        }
        public static async Task<string> DeleteDeal(Entity.Deal objDeal)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.DeleteDeal(objDeal));
        }
        /// <summary>
        /// Takes a MealSearchModel, not a DealSearchModel, and hands it to
        /// DAL.Deal.GetAllSellerDeals.
        /// </summary>
        public static async Task<string> GetAllSellerDeals(MealSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Deal.GetAllSellerDeals(objSearch));
        }
    }
}
