/*
 * Declares updating one device row by guid together with its disaster rows, as
 * DeviceManageRepository implements it.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Repository.BackendRepository.Interface;
using Repository.Models;

namespace Repository.BackendRepository.Interface
{
    public interface IDeviceManageRepository : IBackendRepository
    {
        Task UpdateOneDeviceInfo(string device_guid, Dictionary<string, object> device_dict, List<Dictionary<string, object>> device_disaster_dicts);
    }
}
