/*
 * Declares operations shared by the backend repositories: writing an operator log row into a named
 * table, and inserting background-service tasks for a building with optional row dictionaries or
 * with a list of files.
 */
using Repository.BaseRepository.Interface;
using Repository.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Repository.BackendRepository.Interface
{
    public interface IBackendRepository : IBaseRepository
    {
        void InsertOperatorLog(Dictionary<string, object> dict, string Table_name);

        Task ManualInsertBackgroundServiceTask(string building_ip, string building_guid, string target_table, string mode, List<Dictionary<string, object>> parameter = null);
        Task ManualInsertFileBackgroundServiceTask(string building_ip, string building_guid, string target_table, List<FileInfo> fileInfos);
    }
}
