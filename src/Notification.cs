/*
 * Notices for admins, buyers and sellers: each method awaits one DAL.Notification call and returns
 * its result as Newtonsoft JSON. Admin notices are handled through search, ID and
 * Entity.Notification object calls. Order notices and read marks carry an isSeller flag that is
 * passed on to the DAL. The top-notice and full-list reads come in buyer and seller pairs.
 */
using Entity;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Repository
{
    public static class Notification
    {
        public static async Task<string> GetAllAdminNotifications(NoticeSearchModel objSearch)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetAllAdminNotifications(objSearch));
        }
        public static async Task<string> GetAdminNoticeByID(int id)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetAdminNoticeByID(id));
        }
        public static async Task<string> AddEditAdminNotice(Entity.Notification objNote)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.AddEditAdminNotice(objNote));
        }
        public static async Task<string> MarkNoitceActive(Entity.Notification objNote)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.MarkNoitceActive(objNote));
        }
        public static async Task<string> DeleteAdminNotice(Entity.Notification objNote)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.DeleteAdminNotice(objNote));
        }
        /// <summary>
        /// sender and receiver are nullable ints and are passed on as given, null included;
        /// noticeDate comes from the caller rather than being taken from the clock here.
        /// </summary>
        public static async Task<string> AddOrderNotice(string title, string notice, int? sender, int? receiver, DateTime noticeDate, bool isSeller)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.AddOrderNotice(title, notice, sender, receiver, noticeDate, isSeller));
        }
        /// <summary>
        /// The notice ID and the isSeller flag both reach DAL.Notification.MarkNoitceRead, and the
        /// Noitce spelling follows the DAL method name.
        /// </summary>
        public static async Task<string> MarkNoitceRead(int noticeID, bool isSeller)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.MarkNoitceRead(noticeID, isSeller));
        }
        public static async Task<string> GetBuyerTopNotice(int id)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetBuyerTopNotice(id));
        }
        public static async Task<string> GetSellerTopNotice(int id)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetSellerTopNotice(id));
        }
        /// <summary>
        /// The buyer and seller list calls take the same NoticeSearchModel plus the profile ID as a
        /// separate argument.
        /// </summary>
        public static async Task<string> GetAllBuyerNotifications(NoticeSearchModel noticeModel, int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetAllBuyerNotifications(noticeModel, profileID));
        }
        public static async Task<string> GetAllSellerNotifications(NoticeSearchModel noticeModel, int profileID)
        {
            return JsonConvert.SerializeObject(await DAL.Notification.GetAllSellerNotifications(noticeModel, profileID));
        }
    }
}
