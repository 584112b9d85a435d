/*
 * Updates one device row and replaces its disaster rows inside a single database transaction. The
 * update statement is generated from the keys of the given device dictionary. The device's
 * existing disaster rows are always deleted, then reinserted from the list when it has any. A
 * failure at any step rolls back both the update and the delete, then rethrows.
 */
using Dapper;
using Repository.BackendRepository.Interface;
using Repository.Helper;
using Repository.Models;
using Repository.Services.Implement;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.BackendRepository.Implement
{
    public class DeviceManageRepository : BackendRepository, IDeviceManageRepository
    {
        public DeviceManageRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
        }

        public async Task UpdateOneDeviceInfo(string device_guid, Dictionary<string, object> device_dict, List<Dictionary<string, object>> device_disaster_dicts)
        {
            using IDbConnection conn = base.GetDbConnection();
                conn.Open();
            using (IDbTransaction trans = conn.BeginTransaction())
            {
                try
                {
                    BackgroundService backgroundService = new BackgroundService(conn, trans);
                    var deviceParams = device_dict.Keys.ToList();
                    string deviceSql = base.UpdateGenerateString(deviceParams, "device", "device_guid=@Where_device_guid");
                    // The guid goes into a copy under its own name, so the caller's dictionary
                    // stays unchanged and a device_guid field being updated cannot clash with the
                    // where-clause parameter.
                    var deviceSqlParams = new Dictionary<string, object>(device_dict);
                    deviceSqlParams["Where_device_guid"] = device_guid;
                    await conn.ExecuteAsync(deviceSql, deviceSqlParams, trans);

                    // A null list makes Count() throw, which rolls back the device update. An
                    // empty list takes the else branch and leaves the device with no disaster
                    // rows.
                    if (device_disaster_dicts.Count() > 0)
                    {
                        string deleteDisasterSql = @"DELETE FROM device_disaster WHERE device_guid = @Device_guid";
                        await conn.ExecuteAsync(deleteDisasterSql, new { Device_guid=device_guid }, trans);

                        //將沒有加@的欄位加上@號
                        String Key = "device_guid";
                        // Each dictionary must hold a device_guid key, or the indexer throws. The
                        // entry is moved to the key @device_guid, which changes the caller's
                        // dictionaries in place.
                        foreach (var item in device_disaster_dicts)
                        {
                            if (item[Key] != null)
                            {
                                if (Key.Substring(0, 1) != "@")
                                {
                                    item.Add("@" + Key, item[Key]);
                                    item.Remove(Key);
                                }
                            }
                        }
                        // Column names come from the first row only, so every row must carry the
                        // same keys. Dapper runs the insert once for each dictionary in the list.
                        var deviceDisasterParams = device_disaster_dicts[0].Keys.ToList();
                        string insertDisasterSql = base.InsertGenerateString(deviceDisasterParams, "device_disaster");
                        await conn.ExecuteAsync(insertDisasterSql, device_disaster_dicts, trans);
                    }
                    else
                    {
                        string deleteDisasterSql = @"DELETE FROM device_disaster WHERE device_guid = @Device_guid";
                        await conn.ExecuteAsync(deleteDisasterSql, new { Device_guid = device_guid }, trans);
                    }
                    trans.Commit();
                }
                catch (Exception e)
                {
                    trans.Rollback();
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
}
