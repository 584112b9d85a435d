/*
 * Buyer favourites of sellers: each static method awaits one DAL.UserFavourites call and returns
 * its result as JSON text, while Buyer.GetBuyerFavourites reads favourites through DAL.Buyer
 * instead.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public class UserFavourites
    {
        /// <summary>
        /// The seller ID comes first and the buyer ID second, matching
        /// DAL.UserFavourites.AddFavourites.
        /// </summary>
        public static async Task<string> AddFavourites(int sellerID, int buyerID)
        {
            return JsonConvert.SerializeObject(await DAL.UserFavourites.AddFavourites(sellerID, buyerID));
        }
        public static async Task<string> GetBuyerFavourites(int buyerID)
        {
            return JsonConvert.SerializeObject(await DAL.UserFavourites.GetBuyerFavourites(buyerID));
        }
        /// <summary>
        /// The profile ID goes along with the favourite ID to DAL.UserFavourites.DeleteFavourite.
        /// </summary>
        public static async Task<string> DeleteFavourite(int favID, int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.UserFavourites.DeleteFavourite(favID, profileID));
        }
        public static async Task<string> GetBuyerAllFavourites(FavouriteSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.UserFavourites.GetBuyerAllFavourites(objSearch));
        }
    }
}
