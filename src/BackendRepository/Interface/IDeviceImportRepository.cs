/*
 * Declares replacing one device's information together with its list of disaster rows, keyed by
 * device guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Repository.BackendRepository.Interface
{
    public interface IDeviceImportRepository : IBackendRepository
    {
        Task ReplaceOneDeviceInfo(string device_guid, Dictionary<string, object> device_dict, List<Dictionary<string, object>> device_disaster_dicts);
    }
}
