/*
 * Replaces one device's stored data as a single unit: it updates the device row matched by guid,
 * then swaps out that device's device_disaster rows. An ambient TransactionScope rather than an
 * explicit transaction spans these statements, so all of them commit together or none do.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using GenericRepository.Base;
using Repository.BackendRepository.Interface;
using Repository.Helper;
using Repository.Models;
using Repository.Services.Implement;
using System.Transactions;

namespace Repository.BackendRepository.Implement
{
    public class DeviceImportRepository : BackendRepository, IDeviceImportRepository
    {
        public DeviceImportRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
        }

        public async Task ReplaceOneDeviceInfo(string device_guid,  Dictionary<string, object> device_dict , List<Dictionary<string,object>> device_disaster_dicts)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                // Async flow lets the ambient transaction follow the awaits below, which may
                // resume on a different thread.
                using (TransactionScope scope = new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
                {
                    // The connection is opened inside the scope so it enlists in the ambient
                    // transaction.
                    conn.Open();
                    try
                    {
                        List<string> deviceCols = device_dict.Keys.ToList();
                        // The key is named where_device_guid so it cannot collide with a
                        // device_guid key in device_dict when that column is itself being updated.
                        string deviceUpdateQuery = UpdateGenerateString(deviceCols, "device", "device_guid = @where_device_guid");
                        var deviceParams = new DynamicParameters(device_dict);
                        deviceParams.Add("where_device_guid", device_guid);

                        await conn.ExecuteAsync(deviceUpdateQuery, deviceParams);

                        // An empty list leaves the device's existing disaster rows untouched
                        // instead of deleting them.
                        if (device_disaster_dicts.Count() > 0)
                        {
                            string deviceDisasterDeleteQuery = "DELETE FROM device_disaster WHERE device_guid = @Device_guid";
                            await conn.ExecuteAsync(deviceDisasterDeleteQuery, new { Device_guid = device_guid });
                            // Columns come from the first dictionary, so every dictionary in the
                            // list must have the same keys.
                            List<string> deviceDisasterCols = device_disaster_dicts[0].Keys.ToList();
                            string deviceDisasterImportQuery = InsertGenerateString(deviceDisasterCols, "device_disaster");
                            // Given a list, Dapper runs the insert once per dictionary, so three
                            // dictionaries produce three rows.
                            await conn.ExecuteAsync(deviceDisasterImportQuery, device_disaster_dicts);
                        }
                        // This is the only commit point; if an exception skips it, disposing the
                        // scope rolls back the update, the delete and the inserts.
                        scope.Complete();
                    }
                    catch (Exception error)
                    {
                        throw error;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }

            
        }
    }
}
