/*
 * Returns a user's timeline as JSON by awaiting DAL.LogTimeline.GetUserTimeline with the search
 * model and serializing its result.
 */
using System.Threading.Tasks;
using Entity;
using Newtonsoft.Json;

namespace Repository
{
    public class Timeline
    {
        //Get timeline of a user
        public static async Task<string> GetUserTimeline(TimelineSearchModel searchModel)
        {
            return JsonConvert.SerializeObject(await DAL.LogTimeline.GetUserTimeline(searchModel));
        }
    }
}
