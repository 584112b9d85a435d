/*
 * Client sign-up and seller-profile steps, each a static pass-through to DAL.ClientRegistration.
 * The email check and JoinTashty hand back the DAL's bool and int as they are, while the seller
 * and buyer save methods serialize the DAL result to a JSON string with Newtonsoft.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public class ClientRegistration
    {
        public static async Task<bool> CheckEmailIfExists(string emailID)
        {
            return await DAL.ClientRegistration.CheckEmailIfExists(emailID);
        }
        /// <summary>
        /// All eight arguments, including the password, guid, social-login flags and AppID, go to
        /// DAL.ClientRegistration.JoinTashty in the same order, and the int it returns is passed
        /// back without change.
        /// </summary>
        public static async Task<int> JoinTashty(string email, string username, string password, bool isSeller, string guid, bool isFacebook, bool isGoogle, string AppID)
        {
            return await DAL.ClientRegistration.JoinTashty(email, username, password, isSeller, guid, isFacebook, isGoogle, AppID);
        }
        public static async Task<string> AddEditSellerPersonalInfo(Seller objSeller)
        {
            return JsonConvert.SerializeObject(await DAL.ClientRegistration.AddEditSellerPersonalInfo(objSeller));
        }
        public static async Task<string> AddEditSellerWorkInfo(Seller objSeller)
        {
            return JsonConvert.SerializeObject(await DAL.ClientRegistration.AddEditSellerWorkInfo(objSeller));
        }
        public static async Task<string> AddEditSellerInfo(Seller objSeller)
        {
            return JsonConvert.SerializeObject(await DAL.ClientRegistration.AddEditSellerInfo(objSeller));
        }
        public static async Task<string> AddEditSellerAccInfo(Seller objSeller)
        {
            return JsonConvert.SerializeObject(await DAL.ClientRegistration.AddEditSellerAccInfo(objSeller));
        }
        public static async Task<string> SaveBuyerInfo(Client objUser)
        {
            return JsonConvert.SerializeObject(await DAL.ClientRegistration.SaveBuyerInfo(objUser));
        }
    }
}
