/*
 * Login, password and email-lookup calls over DAL.Login. The login and user lookups serialize
 * their results to JSON, while ChangePassword, RecoverPassword and CheckEmailExist return the
 * DAL's int unchanged, and the meaning of that int is set by DAL.Login.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class Login
    {
        public static async Task<string> LoginMethod(LoginRequestModel loginRequest)
        {
            return JsonConvert.SerializeObject(await DAL.Login.LoginMethod(loginRequest));
        }
        public static async Task<int> ChangePassword(ChangePasswordModel changePassword)
        {
            return await DAL.Login.ChangePassword(changePassword);
        }
        public static async Task<int> RecoverPassword(int UserID, string Password)
        {
            return await DAL.Login.RecoverPassword(UserID, Password);
        }
        /// <summary>
        /// Here isGoogle comes before isFacebook, the reverse of ClientRegistration.JoinTashty, so
        /// check the argument order when calling both.
        /// </summary>
        public static async Task<string> LoginClient(LoginRequestModel loginRequest, bool isGoogle, bool isFacebook, string AppID)
        {
            return JsonConvert.SerializeObject(await DAL.Login.LoginClient(loginRequest, isGoogle, isFacebook, AppID));
        }
        public static async Task<int> CheckEmailExist(string EmailID)
        {
            return await DAL.Login.CheckEmailExist(EmailID);
        }
        public static async Task<string> GetUserByEmail(string email)
        {
            return JsonConvert.SerializeObject(await DAL.Login.GetUserByEmail(email));
        }
    }
}
