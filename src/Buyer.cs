/*
 * Wraps DAL.Buyer for buyer profiles: each static method awaits one DAL.Buyer call with the same
 * arguments and serializes its result to a JSON string, so a null result comes back as the text
 * null rather than a null reference.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public class Buyer
    {
        /// <summary>
        /// The plural name here forwards to DAL.Buyer.GetAllBuyer, the singular one.
        /// </summary>
        public static async Task<string> GetAllBuyers(BuyerSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.GetAllBuyer(objSearch));
        }
        public static async Task<string> GetBuyerByID(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.GetBuyerByID(profileID));
        }
        public static async Task<string> AddEditBuyer(User objUser, string AdminName)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.AddEditBuyer(objUser, AdminName));
        }
        public static async Task<string> MarkBuyerActive(int buyerID, bool isActive, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.MarkBuyerActive(buyerID, isActive, adminProfileID));
        }
        public static async Task<string> DeleteBuyer(int profileID, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.DeleteBuyer(profileID, adminProfileID));
        }
        /// <summary>
        /// Reads favourites through DAL.Buyer, a separate path from the DAL.UserFavourites calls in
        /// UserFavourites.
        /// </summary>
        public static async Task<string> GetBuyerFavourites(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Buyer.GetBuyerFavourites(profileID));
        }
    }
}
