/*
 * Queues background work by writing rows into background_service_task through Dapper, on a
 * connection and transaction handed in by the caller. Each AddTask overload first resolves target
 * addresses with GetBuilgingIPs. For each address it builds a parameter dictionary, turns the
 * dictionary's keys into an INSERT with InsertGenerateString, and executes it. Targets come from
 * an explicit IP, from one building looked up by guid, or from every non-deleted building, each
 * paired with the api_port value from the variable table. Every query runs inside the caller's
 * transaction, which is neither committed nor rolled back here.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Dapper;
using Repository.Models;

namespace Repository.Services.Implement
{
    public class BackgroundService
    {
        //建構初始化
        public BackgroundService(IDbConnection conn, IDbTransaction trans)
        {
            this.conn = conn;
            this.trans = trans;
        }
        #region 變數設定
        /// <summary>
        /// 連線物件
        /// </summary>
        private readonly IDbConnection conn;
        /// <summary>
        /// 交易紀錄
        /// </summary>
        private readonly IDbTransaction trans;
        /// <summary>
        /// AddTask compares mode.ToLower() against this list, so "Insert" passes and is stored as
        /// "insert". A mode not in the list makes the target be skipped without writing a row.
        /// </summary>
        private List<string> mode_list = new List<string> { "insert", "insert_list", "update", "update_list", "delete", "purge_specify_insert", "purge_all_insert", "purge" };
        #endregion
        #region DataProcessFunction
        /// <summary>
        /// 依資料列表產生Insert語句
        /// </summary>
        public string InsertGenerateString(List<string> properties, string table_name)
        {
            // The column list strips every "@" from each name and prefixes the table name, while
            // the values list keeps the names as Dapper placeholders. For example,
            // ["@mode","@target_ip"] with table t gives "INSERT INTO t (t.mode,t.target_ip) VALUES
            // (@mode,@target_ip);".
            StringBuilder insertQuery = new StringBuilder("INSERT INTO " + table_name + " ");
            insertQuery.Append("(");
            properties.ForEach(prop =>
            {
                insertQuery.Append(table_name + "." + prop.Replace("@", "") + ",");
            });
            // Drops the comma left after the last column before closing the column list. The same
            // trimming is done after the values loop.
            insertQuery.Remove(insertQuery.Length - 1, 1).Append(") VALUES (");
            properties.ForEach(prop =>
            {
                insertQuery.Append(prop + ",");
            });
            insertQuery.Remove(insertQuery.Length - 1, 1).Append(");");
            return insertQuery.ToString();
        }
        /// <summary>
        /// 依屬性列表轉換UPDATE語句
        /// </summary>
        public string UpdateGenerateString(List<string> properties, string table_name, string sWhere)
        {
            // Only names containing "@" become SET pairs, so "@status" becomes "status=@status"
            // and plain names are ignored. sWhere is appended verbatim after WHERE.
            StringBuilder updateQuery = new StringBuilder("UPDATE " + table_name + " SET ");
            properties.ForEach(property =>
            {
                if (property.Contains("@"))
                {
                    updateQuery.Append(property.Replace("@", "") + "=" + property + ",");
                }
            });
            // Removes the comma after the last SET pair.
            updateQuery.Remove(updateQuery.Length - 1, 1);
            updateQuery.Append(" WHERE " + sWhere);
            return updateQuery.ToString();
        }
        #endregion

        #region AddTask
        /// <summary>
        /// 新增待處理任務(單筆)
        /// </summary>
        public async Task AddTask(string building_ip, string building_guid, string target_table, string mode, Dictionary<string, object> parameter, List<FileInfo> fileInfos = null, string data_guid = "")
        {
            // With a building_ip, only that address is targeted. Otherwise one row is written per
            // distinct address found.
            var targetbuilgings = await GetBuilgingIPs(building_ip, building_guid);
            if (targetbuilgings != null && targetbuilgings.Count > 0)
            {
                foreach (var target in targetbuilgings)
                {
                    // A target is skipped silently when its address or target_table is empty, or
                    // when the mode is not in mode_list.
                    if (!string.IsNullOrEmpty(target) && !string.IsNullOrEmpty(target_table) && mode_list.Contains(mode.ToLower()))
                    {
                        // Every new task starts with task_type 1, no repeats and not complete.
                        var newBackgroundTask = new Dictionary<string, object>
                        {
                            {"@task_type",1 },
                            {"@target_ip",target },
                            {"@target_table",target_table },
                            {"@mode",mode.ToLower() },
                            {"@repeat_times",0 },
                            {"@is_complete",0 },
                        };
                        if (parameter != null)
                        {
                            // The whole dictionary is stored as one JSON object in target_data.
                            // When parameter is null the column is left out of the INSERT
                            // altogether.
                            string paramJson = JsonSerializer.Serialize(parameter);
                            if (!string.IsNullOrEmpty(paramJson))
                            {
                                newBackgroundTask.Add("@target_data", paramJson);
                            }
                        }
                        if (fileInfos != null && fileInfos.Count > 0)
                        {
                            // File descriptors are stored as a JSON array. An empty or null list
                            // leaves target_files out of the INSERT.
                            string filesJson = JsonSerializer.Serialize(fileInfos);
                            if (!string.IsNullOrEmpty(filesJson))
                            {
                                newBackgroundTask.Add("@target_files", filesJson);
                            }
                        }
                        // Columns and placeholders are both built from this one key list, so they
                        // always line up, whichever optional keys were added.
                        var columnToList = newBackgroundTask.Keys.ToList();
                        string insertQuery = InsertGenerateString(columnToList, "background_service_task");
                        // One INSERT per target, all inside the shared transaction.
                        await conn.ExecuteAsync(insertQuery, newBackgroundTask, trans);
                    }
                }
            }
        }
        /// <summary>
        /// 新增待處理任務(多筆)
        /// </summary>
        public async Task AddTask(string building_ip, string building_guid, string target_table, string mode, List<Dictionary<string, object>> parameter, List<FileInfo> fileInfos = null, string data_guid = "")
        {
            // Same flow as the single-row overload. The only difference is that parameter is a
            // list, so target_data holds a JSON array of objects.
            var targetbuilgings = await GetBuilgingIPs(building_ip, building_guid);
            if (targetbuilgings != null && targetbuilgings.Count > 0)
            {
                foreach (var target in targetbuilgings)
                {
                    if (!string.IsNullOrEmpty(target) && !string.IsNullOrEmpty(target_table) && mode_list.Contains(mode.ToLower()))
                    {
                        var newBackgroundTask = new Dictionary<string, object>
                        {
                            {"@task_type",1 },
                            {"@target_ip",target },
                            {"@target_table",target_table },
                            {"@mode",mode.ToLower() },
                            {"@repeat_times",0 },
                            {"@is_complete",0 },
                        };
                        if (parameter != null)
                        {
                            // For example, two dictionaries serialize to "[{...},{...}]" in a
                            // single task row rather than two rows.
                            string paramJson = JsonSerializer.Serialize(parameter);
                            if (!string.IsNullOrEmpty(paramJson))
                            {
                                newBackgroundTask.Add("@target_data", paramJson);
                            }
                        }
                        if (fileInfos != null && fileInfos.Count > 0)
                        {
                            string filesJson = JsonSerializer.Serialize(fileInfos);
                            if (!string.IsNullOrEmpty(filesJson))
                            {
                                newBackgroundTask.Add("@target_files", filesJson);
                            }
                        }
                        var columnToList = newBackgroundTask.Keys.ToList();
                        string insertQuery = InsertGenerateString(columnToList, "background_service_task");
                        await conn.ExecuteAsync(insertQuery, newBackgroundTask, trans);
                    }
                }
            }
        }
        /// <summary>
        /// 新增待處理任務(Binary)
        /// </summary>
        public async Task AddTask(string building_ip, string building_guid, string target_table, List<FileInfo> fileInfos = null)
        {
            // Records file-only tasks: mode is not checked against mode_list and is stored as an
            // empty string. No target_data is written.
            var targetbuilgings = await GetBuilgingIPs(building_ip, building_guid);
            if (targetbuilgings != null && targetbuilgings.Count > 0)
            {
                foreach (var target in targetbuilgings)
                {
                    if (!string.IsNullOrEmpty(target) && !string.IsNullOrEmpty(target_table))
                    {
                        var newBackgroundTask = new Dictionary<string, object>
                        {
                            {"@task_type",1 },
                            {"@target_ip",target },
                            {"@target_table",target_table },
                            {"@mode","" },
                            {"@repeat_times",0 },
                            {"@is_complete",0 },
                        };
                        if (fileInfos != null && fileInfos.Count > 0)
                        {
                            string filesJson = JsonSerializer.Serialize(fileInfos);
                            if (!string.IsNullOrEmpty(filesJson))
                            {
                                newBackgroundTask.Add("@target_files", filesJson);
                            }
                        }
                        var columnToList = newBackgroundTask.Keys.ToList();
                        string insertQuery = InsertGenerateString(columnToList, "background_service_task");
                        await conn.ExecuteAsync(insertQuery, newBackgroundTask, trans);
                    }
                }
            }
        }
        #endregion AddTask
        /// <summary>
        /// 取得目標建築的IP與API埠號列表
        /// </summary>
        private async Task<List<string>> GetBuilgingIPs(string building_ip = "", string building_guid = "")
        {
            // The sources are tried in order: an explicit building_ip wins, then building_guid,
            // then all buildings.
            var temp_ips = new List<string>();
            if (!string.IsNullOrEmpty(building_ip))
            {
                temp_ips.Add(building_ip);
            }
            else if (!string.IsNullOrEmpty(building_guid))
            {
                var queryBuilding = "SELECT * FROM building WHERE deleted = 0 AND building_guid = @Building_guid";
                // If no live site matches, result is null and no target is added.
                var result = await conn.QueryFirstOrDefaultAsync<BuildInfo>(queryBuilding, new { building_guid }, trans);

                var queryApiPort = "SELECT system_value FROM variable WHERE system_type = 'ip_config' AND system_key = 'api_port'";
                var port = await conn.QueryFirstOrDefaultAsync<string>(queryApiPort, "", trans);
                if (result != null)
                    temp_ips.Add(result.Ip_address + ":" + port);
            }
            else
            {
                // Every building with deleted = 0 contributes one address, each using the same
                // port.
                var query = "SELECT * FROM building  WHERE deleted = 0";
                var result = await conn.QueryAsync<BuildInfo>(query, null, trans);
                var buildInfos = result.ToList();
                var queryApiPort = "SELECT system_value FROM variable WHERE system_type = 'ip_config' AND system_key = 'api_port'";
                var port = await conn.QueryFirstOrDefaultAsync<string>(queryApiPort, "", trans);

                foreach (var buiding in buildInfos)
                {
                    temp_ips.Add(buiding.Ip_address + ":" + port);
                }
            }

            // Duplicates collapse here, so two buildings sharing an IP produce a single task.
            temp_ips = temp_ips.Distinct().ToList();
            return temp_ips;
        }
    }
}
