/*
 * Reference lists such as cities, genders, roles, statuses, currencies and notification types,
 * each fetched with a parameterless call to DAL.Lookups and returned as a JSON string. None of the
 * methods take arguments or keep state, so the result depends only on what DAL.Lookups returns,
 * and a null result serializes to the text null.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Repository
{
    public class Lookup
    {
        public static async Task<string> GetAddressTypes()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAddressTypes());
        }
        public static async Task<string> GetCities()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetCities());
        }
        /// <summary>
        /// Reads countries through DAL.Lookups; Country.GetCountries reads them through DAL.Country
        /// instead.
        /// </summary>
        public static async Task<string> GetCountries()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetCountries());
        }
        public static async Task<string> GetGenders()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetGenders());
        }
        public static async Task<string> GetMaritalStatus()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetMaritalStatus());
        }
        public static async Task<string> GetProfileTitles()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetProfileTitles());
        }
        public static async Task<string> GetRegistrationStatus()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetRegistrationStatus());
        }
        public static async Task<string> GetUserRoles()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetUserRoles());
        }
        public static async Task<string> GetUserFilter()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetUserFilter());
        }
        /// <summary>
        /// Sub-categories, categories and sellers are read here as whole lists with no search
        /// model, unlike Category.GetAllCategories, which takes a CategorySearchModel.
        /// </summary>
        public static async Task<string> GetAllSubCategories()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllSubCategories());
        }
        public static async Task<string> GetAllCategories()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllCategories());
        }
        public static async Task<string> GetAllSellers()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllSellers());
        }
        public static async Task<string> GetAllMealTypes()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllMealTypes());
        }
        /// <summary>
        /// The plural name here forwards to DAL.Lookups.GetAllRating.
        /// </summary>
        public static async Task<string> GetAllRatings()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllRating());
        }
        public static async Task<string> GetAllOrderStatus()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllOrderStatus());
        }
        /// <summary>
        /// The singular name here forwards to DAL.Lookups.GetAllBuyers, and this is separate from
        /// Buyer.GetAllBuyers, which filters by a BuyerSearchModel.
        /// </summary>
        public static async Task<string> GetAllBuyer()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllBuyers());
        }
        /// <summary>
        /// Contact-us statuses and types come from two separate DAL.Lookups calls.
        /// </summary>
        public static async Task<string> GetAllContactUsStatus()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllContactUsStatus());
        }
        public static async Task<string> GetAllContactUsType()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllContactUsType());
        }
        /// <summary>
        /// Currencies and distance units are plain lists from DAL.Lookups too; nothing here
        /// converts or formats them.
        /// </summary>
        public static async Task<string> GetAllCurrencies()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllCurrencies());
        }
        public static async Task<string> GetAllDistanceUnit()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllDistanceUnit());
        }
        public static async Task<string> GetAllNotificationType()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllNotificationType());
        }
        /// <summary>
        /// The spelling matches DAL.Lookups.GetAllNoitificationGroups exactly, so a rename has to
        /// change both names.
        /// </summary>
        public static async Task<string> GetAllNoitificationGroups()
        {
            return JsonConvert.SerializeObject(await DAL.Lookups.GetAllNoitificationGroups());
        }
    }
}
