/*
 * Contact-us queries and replies in a static class: each method awaits one DAL.ContactUs call and
 * returns its result as JSON text via JsonConvert.SerializeObject.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class ContactUs
    {
        public static async Task<string> GetAllContactUs(ContactUsSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.ContactUs.GetAllContactUs(objSearch));
        }
        public static async Task<string> UpdateQueryStatus(ContactUsReply obj)
        {
            return JsonConvert.SerializeObject(await DAL.ContactUs.UpdateQueryStatus(obj));
        }
        public static async Task<string> SaveReply(ContactUsReply obj)
        {
            return JsonConvert.SerializeObject(await DAL.ContactUs.SaveReply(obj));
        }
        /// <summary>
        /// Entity.ContactUs is spelled out because the bare name refers to this enclosing class.
        /// </summary>
        public static async Task<string> SaveQuery(Entity.ContactUs obj)
        {
            return JsonConvert.SerializeObject(await DAL.ContactUs.SaveQuery(obj));
        }
    }
}
