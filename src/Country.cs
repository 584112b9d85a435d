/*
 * Country reads and configuration updates, each awaiting DAL.Country and serializing the result
 * with Newtonsoft's defaults; the Entity. prefix keeps the parameter type apart from this class of
 * the same name.
 */
using Entity;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Repository
{
    public static class Country
    {
        public static async Task<string> GetCountryByID(int id)
        {
            return JsonConvert.SerializeObject(await DAL.Country.GetCountryByID(id));
        }
        public static async Task<string> EditCountryConfiguration(Entity.Country obj)
        {
            return JsonConvert.SerializeObject(await DAL.Country.EditCountryConfiguration(obj));
        }
        public static async Task<string> MarkCountryActive(Entity.Country obj)
        {
            return JsonConvert.SerializeObject(await DAL.Country.MarkCountryActive(obj));
        }
        /// <summary>
        /// Not the same call as Lookup.GetCountries, which reads through DAL.Lookups.
        /// </summary>
        public static async Task<string> GetCountries()
        {
            return JsonConvert.SerializeObject(await DAL.Country.GetCountries());
        }

    }
}
