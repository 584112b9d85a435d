/*
 * Handles feature requests by delegating each static method to DAL.FeatureRequest, whose name
 * differs from this class's, and returning the awaited result serialized to JSON by Newtonsoft.
 */
using Entity;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Repository
{
    public class FeaturedUser
    {
        public static async Task<string> GetAllFeatureUsers(SellerSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.FeatureRequest.GetAllFeatureUsers(objSearch));
        }
        /// <summary>
        /// Passes the admin profile ID along with the request and status IDs, whereas
        /// ChangeFeatureReqStatus below takes a payed flag instead of an admin ID.
        /// </summary>
        public static async Task<string> MarkFeatureStatus(int requestID, int statusID, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.FeatureRequest.MarkFeatureStatus(requestID, statusID, adminProfileID));
        }
        public static async Task<string> GetSellerFeature(SellerSearchModel objSearch, int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.FeatureRequest.GetSellerFeature(objSearch, profileID));
        }
        public static async Task<string> ChangeFeatureReqStatus(int requestID, int statusID, bool payed)
        {
            return JsonConvert.SerializeObject(await DAL.FeatureRequest.ChangeFeatureReqStatus(requestID, statusID, payed));
        }
        /// <summary>
        /// The dates are passed as given and amount stays a string; no range or number check
        /// happens here.
        /// </summary>
        public static async Task<string> AddFeatureRequest(int profileID, DateTime startDate, DateTime endDate, string note, string amount)
        {
            return JsonConvert.SerializeObject(await DAL.FeatureRequest.AddFeatureRequest(profileID, startDate, endDate, note, amount));
        }
    }
}
