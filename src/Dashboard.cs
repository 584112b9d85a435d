/*
 * Returns the admin dashboard data from DAL.Dashboard for one admin ID, serialized to a JSON
 * string.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public class Dashboard
    {
        public static async Task<string> GetAdminDashboardData(int adminID)
        {
            return JsonConvert.SerializeObject(await DAL.Dashboard.GetAdminDashboardData(adminID));
        }
    }
}
