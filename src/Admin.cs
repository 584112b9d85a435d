/*
 * Exposes admin-account operations as static async calls: each awaits the matching DAL.Admin
 * method with its arguments passed unchanged and returns the result serialized to JSON by
 * Newtonsoft with default settings. No state is kept, and an exception from the DAL call passes
 * straight through to the caller.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public class Admin
    {
        public static async Task<string> GetAllAdmin(AdminSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.GetAllAdmin(objSearch));
        }
        public static async Task<string> GetAdminByID(int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.GetAdminByID(profileID));
        }
        public static async Task<string> AddEditAdmin(User objUser, string AdminName)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.AddEditAdmin(objUser, AdminName));
        }
        /// <summary>
        /// Unlike AddEditAdmin, this goes to DAL.Admin.UpdateUserProfile, though both take the same
        /// user object and admin name.
        /// </summary>
        public static async Task<string> UpdateUserProfile(User objUser, string AdminName)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.UpdateUserProfile(objUser, AdminName));
        }
        public static async Task<string> MarkAdminActive(int adminID, bool isActive, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.MarkAdminActive(adminID, isActive, adminProfileID));
        }
        public static async Task<string> DeleteAdmin(int profileID, int adminProfileID)
        {
            return JsonConvert.SerializeObject(await DAL.Admin.DeleteAdmin(profileID, adminProfileID));
        }
    }
}
