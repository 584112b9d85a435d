/*
 * Exposes seller operations as JSON strings. Each static method awaits the data-layer call of the
 * same purpose on DAL.Seller, passes its arguments through unchanged, and serializes the returned
 * object with Newtonsoft's JsonConvert.SerializeObject using default settings. The class has no
 * fields, so no state is shared between calls and no call order is required. An exception thrown
 * by the data layer is not caught here; it surfaces from the awaited task instead of being turned
 * into JSON.
 */
using System;
using System.Threading.Tasks;
using Entity;
using Newtonsoft.Json;

namespace Repository
{
    /// <summary>
    /// Although the class is not declared static, every member is static, so callers never create
    /// an instance.
    /// </summary>
    public class Seller
    {
        //Get list of all the users
        public static async Task<string> GetAllSellers(SellerSearchModel objSearch)
        {
            // If the data layer returns null, JsonConvert produces the text null, not an empty
            // string, so callers parsing the result must handle that case.
            return JsonConvert.SerializeObject(await DAL.Seller.GetAllSellers(objSearch));
        }
        //Get user detail by ProfileID
        public static async Task<string> GetSellerByID(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerByID(profileID));
        }
        //Insert/Update user
        public static async Task<string> AddEditSeller(Entity.Seller objSeller, string AdminName)
        {
            // AdminName is forwarded without checks, and this method makes no insert-or-update
            // choice itself; it only relays objSeller.
            return JsonConvert.SerializeObject(await DAL.Seller.AddEditSeller(objSeller, AdminName));
        }
        //Mark seller active/inactive
        public static async Task<string> MarkSellerActive(int sellerID, bool isActive, int adminProfileID)
        {
            // The isActive flag is passed as given, so one method both activates (true) and
            // deactivates (false) a seller.
            return JsonConvert.SerializeObject(await DAL.Seller.MarkSellerActive(sellerID, isActive, adminProfileID));
        }
        //Delete user
        public static async Task<string> DeleteSeller(int profileID, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.DeleteSeller(profileID, adminProfileID));
        }

        //Change users registration status
        public static async Task<string> ChangeRegistrationStatus(int profileID, int adminProfileID, int statusID, int sellerID)
        {
            // All four parameters are ints and are forwarded by position, so swapping, for
            // example, statusID and sellerID at a call site would still compile and send the wrong
            // values.
            return JsonConvert.SerializeObject(await DAL.Seller.ChangeRegistrationStatus(profileID, adminProfileID, statusID, sellerID));
        }
        // get seller documents
        public static async Task<string> GetSellerDocuments(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerDocuments(profileID));
        }
        // get seller registration status history
        public static async Task<string> GetSellerRegistrationHistory(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerRegistrationHistory(profileID));
        }
        // get seller address history
        public static async Task<string> GetSellerAddressHistory(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerAddressHistory(profileID));
        }
        // get personnal info
        public static async Task<string> GetPersonalInfo(int profileID)
        {
            // The public name differs from the wrapped method, DAL.Seller.GetSellerPersonalInfo,
            // which is worth knowing when searching for callers.
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerPersonalInfo(profileID));
        }
        // get work info
        public static async Task<string> GetSellerWorkInfo(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerWorkInfo(profileID));
        }

        public static async Task<string> GetSellerAccountInfo(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerAccountInfo(profileID));
        }
        public static async Task<string> GetSellerDetails(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerDetails(profileID));
        }
        public static async Task<string> GetSellerDashboardMeals(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerDashboardMeals(profileID));
        }
        public static async Task<string> GetSellerDashboardDeals(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetSellerDashboardDeals(profileID));
        }
        /// <summary>
        /// The logo string is forwarded without validation or trimming, so a null or empty value
        /// reaches the data layer as is.
        /// </summary>
        public static async Task<string> UpdateLogo(int profileID, string logo)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.UpdateLogo(profileID, logo));
        }
        /// <summary>
        /// The date is supplied by the caller rather than read from the clock here, so the caller
        /// decides which date the featured lookup is made against.
        /// </summary>
        public static async Task<string> GetFeaturedSellers(DateTime currentDate, int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetFeaturedSellers(currentDate, countryID));
        }
        public static async Task<string> GetPopularSellers(int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetPopularSellers(countryID));
        }
        public static async Task<string> GetLatestSellers(int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.GetLatestSellers(countryID));
        }
        public static async Task<string> SellerSearchByAddress(string address, int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.SellerSearchByAddress(address, countryID));
        }
        public static async Task<string> SellerSearchByCategory(int categoryID, int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.SellerSearchByCategory(categoryID, countryID));
        }
        /// <summary>
        /// The three string filters and the two ints are forwarded by position; any treatment of
        /// empty or null search text happens beyond this method.
        /// </summary>
        public static async Task<string> BuyerDashboardSearch(int categoryID, string seller, string address, string mealTitle, int countryID)
        {
            return JsonConvert.SerializeObject(await DAL.Seller.BuyerDashboardSearch(categoryID, seller, address, mealTitle, countryID));
        }
    }
}
