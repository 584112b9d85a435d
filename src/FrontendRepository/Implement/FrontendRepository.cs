/*
 * Stores records pushed down by a data-delivery task into a MySQL database through Dapper, and
 * also offers a user lookup by account and a generic update. Each data-delivery method opens its
 * own connection and transaction. It finds which supplied keys are primary keys by their position
 * in pks, and logs the change in data_delivery_log with the target table, the key values as pk1,
 * pk2 and so on, and the task id. The update and purge methods first read the latest task id
 * logged for the same keys and apply a change only when the incoming task id is larger, so an
 * older delivery does not overwrite a newer one. Insert and update SQL text comes from
 * InsertGenerateString and UpdateGenerateString, and some changes are passed on to
 * OntimeDeviceSubscripService inside the same transaction. Any exception rolls back everything
 * done in that call and is rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using MySql.Data;
using Repository.BaseRepository.Implement;
using Repository.FrontendRepository.Interface;
using Repository.Helper;
using Repository.Services.Implement;
using Microsoft.Extensions.Options;

namespace Repository.FrontendRepository.Implement
{
    /// <summary>
    /// Repository whose methods each own one connection and, where they write, one transaction; no
    /// connection or transaction is kept between calls.
    /// </summary>
    public class FrontendRepository : BaseRepository, IFrontendRepository
    {
        /// <summary>
        /// Passed unchanged to every OntimeDeviceSubscripService created below.
        /// </summary>
        private readonly IOptions<ObixApiConfig> _obixApiConfig;
        private string where_list_format = "{0} = @{1}";
        /// <summary>
        /// The constructor parameter shadows the field name, so the assignment must go through
        /// this.
        /// </summary>
        public FrontendRepository(IDatabaseHelper databaseHelper, IOptions<ObixApiConfig> _obixApiConfig) : base(databaseHelper)
        {
            // Set here, ahead of any GetDbConnection call made by the methods below.
            UseDB = "MySQL";
            this._obixApiConfig = _obixApiConfig;
        }

        /// <summary>
        /// Returns the first matching user row mapped to A, or default(A) when no row matches; the
        /// role layer comes from a left join, so it is null for a user without a matching role.
        /// </summary>
        public A GetMyUserInfoByAccount<A>(string account)
        {
            using (var _conn = GetDbConnection())
            {
                _conn.Open();
                try
                {
                    // Only rows that are not deleted and have status 0 are returned; account is
                    // left unqualified and is read from userinfo.
                    string sql = @"SELECT a.*,b.layer FROM userinfo a 
                                left join role b on a.role_guid = b.role_guid
                                 WHERE a.deleted = 0 AND a.status = @Status AND account = @Account ";
                    // The status value is fixed at 0 here rather than taken from the caller.
                    return _conn.QueryFirstOrDefault<A>(sql, (new { Status = 0, Account = account }));
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    _conn.Close();
                }
            }
        }

        public void UpdateProcessPID(Dictionary<string, object> dict , string Table_name, string sWhere)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        
                        // The key list decides the SET columns, so its order follows the
                        // dictionary's enumeration order.
                        List<string> properties = dict.Keys.ToList();
                        string sql = UpdateGenerateString(properties, Table_name,sWhere);
                        // Dapper binds the dictionary entries as named parameters; a failure here
                        // skips Commit and lands in the rollback below.
                        conn.Execute(sql, dict , trans);
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Inserts one row into targetTable and logs it, without checking data_delivery_log first,
        /// then informs the subscription service of an insert, whatever the table is.
        /// </summary>
        public async Task AddOneFromDataDelivery(int task_id, List<string> pks, Dictionary<string, object> dict, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {

                        // Maps each key's position in pks to its value as a string; keys may
                        // arrive with or without the leading "@".
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        foreach (var key in dict)
                        {
                            // Stripping "@" lets "@device_guid" match the pk name "device_guid".
                            var _key = key.Key.Replace("@", string.Empty);
                            // A dict holding both "x" and "@x" for the same pk would give the same
                            // index twice, and pk_list.Add would throw, rolling the call back.
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                // ToString throws on a null key value, which also rolls the call
                                // back.
                                pk_list.Add(_index, key.Value.ToString());
                            }
                        }

                        // Sorting by pk position fixes the pk1, pk2 order whatever order the dict
                        // enumerates in; e.g. pks ["a","b"] with dict keys "@b","@a" gives pk1 =
                        // value of a, pk2 = value of b.
                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);

                        // Log rows always hold the keys @target_table, @pk1..@pkN and @task_id, in
                        // that order.
                        var data_delivery_log_dict = new Dictionary<string, object>();
                        int index = 0;
                        data_delivery_log_dict.Add("@target_table", targetTable);
                        foreach (var i in order_pk)
                        {
                            // Pre-increment numbers the keys from 1, so the first pk becomes @pk1.
                            data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), i.Value);
                        }
                        data_delivery_log_dict.Add("@task_id", task_id);
                        List<string> properties = data_delivery_log_dict.Keys.ToList();
                        // The log insert is built from this dictionary's own key list, so its
                        // columns are target_table, pk1..pkN and task_id.
                        string data_delivery_log_sql = InsertGenerateString(properties, "data_delivery_log");

                        // The log row is written before the target row; both share the
                        // transaction, so neither stays if the other fails.
                        await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dict, trans);

                        List<string> target_table_properties = dict.Keys.ToList();
                        string target_table_sql = InsertGenerateString(target_table_properties, targetTable);

                        // The caller's dict supplies both the column list and the values of the
                        // target insert.
                        await conn.ExecuteAsync(target_table_sql, dict, trans);

                        // The service gets the open connection and transaction, so its work
                        // commits or rolls back with the inserts above.
                        OntimeDeviceSubscripService subsService = new OntimeDeviceSubscripService(conn, trans, _obixApiConfig);
                        subsService.MaintainOntimeDeviceSubscription(targetTable, "insert", dict);

                        // Reached only after the subscription call returns without throwing.
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Undoes the log row, the target row and any subscription work, then
                        // rethrows the exception.
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Batch version of the insert: every dict is logged and inserted with one Execute each for
        /// the log and the target, with no task-id check.
        /// </summary>
        public async Task AddMutiFromDataDelivery(int task_id, List<string> pks, List<Dictionary<string, object>> dicts, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // Here pk_list keeps each pk's actual key name as it appears in the dicts,
                        // so the value can be read from every dict later.
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        // Key names come from the first dict only, so all dicts must use the same
                        // key spelling; an empty list makes First throw, which rolls back.
                        foreach (var key in dicts.First())
                        {
                            var _key = key.Key.Replace("@", string.Empty);
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                // Storing key.Key rather than the stripped name keeps the "@" if
                                // present, so dict[i.Value] below finds the entry.
                                pk_list.Add(_index, key.Key);
                            }
                        }
                        
                        // Ordering by pk position gives the same pk1..pkN mapping to every dict in
                        // the batch.
                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);

                        // One log dictionary per incoming dict, all with identical keys, so one
                        // INSERT text serves the whole batch.
                        var data_delivery_log_dicts = new List<Dictionary<string, object>>();
                        foreach (var dict in dicts)
                        {
                            var data_delivery_log_dict = new Dictionary<string, object>();
                            data_delivery_log_dict.Add("@target_table", targetTable);
                            int index = 0;
                            foreach (var i in order_pk)
                            {
                                // A dict missing a pk key present in the first dict throws
                                // KeyNotFoundException here.
                                data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), dict[i.Value]);
                            }
                            data_delivery_log_dict.Add("@task_id", task_id);


                            data_delivery_log_dicts.Add(data_delivery_log_dict);
                        }
                        // Column list taken from the first log dictionary; this holds because
                        // every log dictionary was built the same way.
                        List<string> data_delivery_properties = data_delivery_log_dicts[0].Keys.ToList();
                        string data_delivery_log_sql = InsertGenerateString(data_delivery_properties, "data_delivery_log");

                        // Passing a list makes Dapper run the INSERT once per dictionary, all in
                        // the transaction.
                        await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dicts, trans);

                        // Target columns come from the first dict, so every dict must carry the
                        // same keys for the batch insert to bind.
                        List<string> target_table_properties = dicts[0].Keys.ToList();
                        string target_table_sql = InsertGenerateString(target_table_properties, targetTable);

                        await conn.ExecuteAsync(target_table_sql, dicts, trans);

                        // Unlike the single-row insert, subscription upkeep here runs only for the
                        // device table.
                        if (targetTable == "device")
                        {
                            OntimeDeviceSubscripService subsService = new OntimeDeviceSubscripService(conn, trans, _obixApiConfig);
                            subsService.MaintainMutiOntimeDeviceSubscription(targetTable, dicts);
                        }
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Updates one row only if the incoming task_id is newer than the latest logged for its
        /// keys, then logs it and, for device tables, updates subscriptions.
        /// </summary>
        public async Task UpdateOneFromDataDelivery(int task_id, List<string> pks, Dictionary<string, object> dict, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // Conditions such as "device_guid = @device_guid", built from the pk names
                        // without "@", form the UPDATE's WHERE clause.
                        List<string> update_one_wheres = new List<string>();
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        foreach (var key in dict)
                        {
                            var _key = key.Key.Replace("@", string.Empty);
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                // The pk value is stored as its string form, so it is both the log
                                // value and the lookup parameter below.
                                pk_list.Add(_index, key.Value.ToString());
                                var _condition = string.Format(where_list_format, _key, _key);
                                update_one_wheres.Add(_condition);
                            }
                        }

                        // Fixes pk1..pkN to the order of pks, matching how rows were logged by the
                        // insert methods.
                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);
                        List<string> data_delivery_wheres = new List<string>();
                        var data_delivery_params = new Dictionary<string, object>();
                        int target_index = 0;
                        foreach (var keyvalue in order_pk)
                        {
                            // Parameter names have no "@" here, unlike the log-insert keys; both
                            // are bound by name.
                            string pk_name = string.Format("pk{0}", ++target_index);
                            data_delivery_wheres.Add(string.Format(where_list_format, pk_name, pk_name));
                            data_delivery_params.Add(pk_name, keyvalue.Value);
                        }

                        string data_delivery_where = string.Join(" AND ", data_delivery_wheres);

                        // Descending order puts the highest logged task_id first, so the first row
                        // read is the latest.
                        string data_delivery_sql = "SELECT task_id FROM data_delivery_log WHERE " + data_delivery_where + " ORDER BY task_id DESC";
                        // QueryFirstOrDefault gives 0 when no log row exists; e.g. logged ids 5
                        // and 7 give 7, so task 8 proceeds and task 7 is skipped.
                        var max_task_id = await conn.QueryFirstOrDefaultAsync<int>(data_delivery_sql, data_delivery_params);
                        // Equal ids are skipped too, so replaying the same task_id does nothing;
                        // when skipped, the method only commits an empty transaction.
                        if (max_task_id < task_id)
                        {
                            var data_delivery_log_dict = new Dictionary<string, object>();
                            int index = 0;
                            data_delivery_log_dict.Add("@target_table", targetTable);
                            foreach (var i in order_pk)
                            {
                                data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), i.Value);
                            }
                            data_delivery_log_dict.Add("@task_id", task_id);

                            List<string> data_delivery_log_properties = data_delivery_log_dict.Keys.ToList();
                            string data_delivery_log_sql = InsertGenerateString(data_delivery_log_properties, "data_delivery_log");

                            await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dict, trans);


                            // Holds the value before the update (device_number for device, points
                            // for device_item), passed to the subscription service as the previous
                            // value.
                            string origData = string.Empty;
                            if(targetTable == "device" || targetTable == "device_item")
                            {
                                // The old value must be read before the UPDATE runs, or the new
                                // value would be returned.
                                if (targetTable == "device")
                                {
                                    string orig_dev_sql = "SELECT device_number FROM device WHERE device_guid = @device_guid";
                                    object origVal = null;
                                    // The lookup uses the key without "@"; if the dict carries
                                    // only "@device_guid", origData stays the empty string.
                                    var origIsTrue = dict.TryGetValue("device_guid", out origVal);
                                    if (origIsTrue)
                                    {
                                        // Returns null when no device has this guid, which is then
                                        // passed on as origData.
                                        origData = await conn.QueryFirstOrDefaultAsync<string>(orig_dev_sql, new { device_guid = origVal.ToString() }, trans);
                                    }
                                }
                                else if (targetTable == "device_item")
                                {
                                    string orig_device_item_sql = "SELECT points FROM device_item WHERE device_item_guid = @device_item_guid";
                                    object origVal = null;
                                    // Same pattern for device_item, reading points by the
                                    // unprefixed device_item_guid key.
                                    var origIsTrue = dict.TryGetValue("device_item_guid", out origVal);
                                    if (origIsTrue)
                                    {
                                        origData = await conn.QueryFirstOrDefaultAsync<string>(orig_device_item_sql, new { device_item_guid = origVal.ToString() }, trans);
                                    }
                                }
                                
                            }
                            // Every key in dict, pk keys included, goes to UpdateGenerateString as
                            // the column list.
                            List<string> properties = dict.Keys.ToList();

                            // Where conditions joined with AND, e.g. "a = @a AND b = @b" for two
                            // pks.
                            string sql = UpdateGenerateString(properties, targetTable, string.Join(" AND ", update_one_wheres));
                            await conn.ExecuteAsync(sql, dict, trans);

                            // Subscription upkeep applies only to device and device_item.
                            if (targetTable == "device" || targetTable == "device_item") {
                                bool isDelete = false;
                                // Any "@deleted" key counts as a delete, whatever its value, and a
                                // key spelled "deleted" without "@" does not.
                                foreach (string p in properties)
                                {
                                    if (p == "@deleted")
                                    {
                                        isDelete = true;
                                    }
                                }
                                if (isDelete) {
                                    OntimeDeviceSubscripService subsService = new OntimeDeviceSubscripService(conn, trans, _obixApiConfig);
                                    subsService.MaintainOntimeDeviceSubscription(targetTable, "delete", dict);
                                }
                                else
                                {
                                    OntimeDeviceSubscripService subsService = new OntimeDeviceSubscripService(conn, trans, _obixApiConfig);
                                    // An update passes origData so the service can compare the old
                                    // value with the new one in dict.
                                    subsService.MaintainOntimeDeviceSubscription(targetTable, "update", dict, origData);
                                }
                            }
                        }

                        

                        // Commits whether or not the task-id check let the update through.
                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Batch update: each dict is checked against its own latest logged task_id, and only newer
        /// ones are logged and updated.
        /// </summary>
        public async Task UpdateListFromDataDelivery(int task_id, List<string> pks, List<Dictionary<string, object>> dicts, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // WHERE conditions come from the first dict's keys and are shared by every
                        // row of the batch update.
                        List<string> update_list_wheres = new List<string>();
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        // An empty dicts list makes First throw, which rolls back and rethrows.
                        foreach (var key in dicts.First())
                        {
                            var _key = key.Key.Replace("@", string.Empty);
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                // Keeps the key as spelled in the dicts so each dict's pk value
                                // can be read and renamed below.
                                pk_list.Add(_index, key.Key);
                                var _condition = string.Format(where_list_format, _key, _key);
                                update_list_wheres.Add(_condition);
                            }
                        }

                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);
                        

                        // Reads the latest logged task_id per dict and stores it in the dict
                        // itself under last_one_id; the caller's dictionaries are changed in
                        // place.
                        foreach(var dict in dicts)
                        {
                            List<string> data_delivery_wheres = new List<string>();
                            var data_delivery_params = new Dictionary<string, object>();
                            int target_index = 0;
                            foreach (var keyvalue in order_pk)
                            {
                                string pk_name = string.Format("pk{0}", ++target_index);
                                data_delivery_wheres.Add(string.Format(where_list_format, pk_name, pk_name));
                                // Values are compared as strings; Convert.ToString turns a null
                                // value into an empty string.
                                data_delivery_params.Add(pk_name, Convert.ToString(dict[keyvalue.Value]));
                            }

                            string data_delivery_where = string.Join(" AND ", data_delivery_wheres);

                            string data_delivery_sql = "SELECT task_id FROM data_delivery_log WHERE " + data_delivery_where + " ORDER BY task_id DESC";
                            // 0 when this key set has never been logged.
                            var max_task_id = await conn.QueryFirstOrDefaultAsync<int>(data_delivery_sql, data_delivery_params);
                            // Stored as a boxed int, which makes the (int) cast below succeed.
                            dict.Add("last_one_id", max_task_id);
                        }

                        var data_delivery_log_dicts = new List<Dictionary<string, object>>();
                        var new_dicts = new List<Dictionary<string, object>>();
                        foreach (var dict in dicts) {
                            // Only rows newer than their last logged task pass; e.g. task_id 10
                            // keeps a row last logged at 9 and drops one logged at 10 or 12.
                            if((int)dict["last_one_id"] < task_id) {
                                var data_delivery_log_dict = new Dictionary<string, object>();
                                int index = 0;
                                data_delivery_log_dict.Add("@target_table", targetTable);

                                foreach (var i in order_pk)
                                {
                                    // The log value is read before the key is renamed on the next
                                    // lines.
                                    data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), dict[i.Value]);
                                    string _new_key = i.Value.Replace("@", string.Empty);
                                    // Renames "@x" to "x"; if the key had no "@", the new and old
                                    // names are equal, and Add throws on the duplicate key.
                                    dict.Add(_new_key, dict[i.Value]);
                                    dict.Remove(i.Value);
                                }

                                data_delivery_log_dict.Add("@task_id", task_id);

                                data_delivery_log_dicts.Add(data_delivery_log_dict);

                                // Removed so last_one_id is not taken as a column of the UPDATE.
                                dict.Remove("last_one_id");
                                new_dicts.Add(dict);
                            }
                        }

                        // When no row is newer, nothing is written and only an empty transaction
                        // is committed.
                        if (data_delivery_log_dicts.Count > 0 && new_dicts.Count > 0)
                        {
                            List<string> data_delivery_log_properties = data_delivery_log_dicts.First().Keys.ToList();
                            string data_delivery_log_sql = InsertGenerateString(data_delivery_log_properties, "data_delivery_log");

                            await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dicts, trans);

                            // Columns come from the first kept dict, so all kept dicts must share
                            // the same key set after the rename.
                            List<string> update_list_properties = new_dicts.First().Keys.ToList();
                            string update_list_sql = UpdateGenerateString(update_list_properties, targetTable, string.Join(" AND ", update_list_wheres));

                            // Dapper runs the UPDATE once per kept dict within the transaction.
                            await conn.ExecuteAsync(update_list_sql, new_dicts, trans);
                        }


                        

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes one row by its primary keys when the incoming task_id is newer than the latest
        /// logged for them, after logging the purge.
        /// </summary>
        public async Task PurgeOneFromDataDelivery(int task_id, List<string> pks, Dictionary<string, object> dict, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // Conditions use the names without "@", so they bind to dict entries by
                        // name.
                        List<string> purge_one_wheres = new List<string>();
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        foreach (var key in dict)
                        {
                            var _key = key.Key.Replace("@", string.Empty);
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                // Keeps the dict's own key name so dict[keyvalue.Value] works
                                // whether or not it starts with "@".
                                pk_list.Add(_index, key.Key);
                                var _condition = string.Format(where_list_format, _key, _key);
                                purge_one_wheres.Add(_condition);
                            }
                        }

                        // Same pk1..pkN ordering as the insert methods, so the log lookup compares
                        // like with like.
                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);
                        List<string> data_delivery_wheres = new List<string>();
                        var data_delivery_params = new Dictionary<string, object>();
                        int target_index = 0;
                        foreach (var keyvalue in order_pk)
                        {
                            string pk_name = string.Format("pk{0}", ++target_index);
                            data_delivery_wheres.Add(string.Format(where_list_format, pk_name, pk_name));
                            // Convert.ToString makes the comparison value a string, as in the
                            // UpdateOne lookup.
                            data_delivery_params.Add(pk_name, Convert.ToString(dict[keyvalue.Value]));
                        }
                        string data_delivery_where = string.Join(" AND ", data_delivery_wheres);

                        string data_delivery_sql = "SELECT task_id FROM data_delivery_log WHERE " + data_delivery_where + " ORDER BY task_id DESC";
                        // 0 when nothing has been logged for these keys, so any positive task_id
                        // passes.
                        var max_task_id = await conn.QueryFirstOrDefaultAsync<int>(data_delivery_sql, data_delivery_params);
                        // Equal or older task ids leave the row in place and log nothing.
                        if (max_task_id < task_id)
                        {
                            var data_delivery_log_dict = new Dictionary<string, object>();
                            int index = 0;
                            data_delivery_log_dict.Add("@target_table", targetTable);
                            foreach (var i in order_pk)
                            {
                                // Here the raw value is logged, not its string form.
                                data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), dict[i.Value]);
                            }
                            data_delivery_log_dict.Add("@task_id", task_id);

                            List<string> data_delivery_log_properties = data_delivery_log_dict.Keys.ToList();
                            string data_delivery_log_sql = InsertGenerateString(data_delivery_log_properties, "data_delivery_log");

                            await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dict, trans);

                            // WHERE covers every pk found in dict, joined with AND.
                            string target_where_str = string.Join(" AND ", purge_one_wheres);
                            string target_sql = "DELETE FROM " + targetTable + " WHERE " + target_where_str ;
                            
                            // All of dict is passed as parameters; only the names used in the
                            // WHERE are needed.
                            await conn.ExecuteAsync(target_sql, dict, trans);
                        }

                            trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Delete-then-insert for a batch: rows newer than their logged task have their old rows
        /// deleted by pk, then are re-inserted, with duplicates in the batch logged and deleted
        /// once.
        /// </summary>
        public async Task PurgeSpecifyInsertFromDataDelivery(int task_id, List<string> pks, List<Dictionary<string, object>> dicts, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        //*** 先取出network的dict裡俱有key裡的pks值，然後撈出每一筆，最後找到最大task_id比較是network下來的大還是已存在的task_id大，
                        //***  如果是network大就做delete並insert，比較小就沒做後續事情(pass) ***
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        // Here keys are matched to pks exactly, without stripping "@", so only
                        // unprefixed keys count as pks.
                        foreach (var key in dicts.First())
                        {
                            // A key spelled "@x" is not found in pks, so it is not treated as a pk
                            // in this method.
                            if (pks.Contains(key.Key))
                            {
                                var _index = pks.IndexOf(key.Key);
                                pk_list.Add(_index, key.Key);
                            }
                        }

                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);


                        // Stores each dict's latest logged task_id in the dict under last_one_id,
                        // changing the caller's dictionaries.
                        foreach (var dict in dicts)
                        {
                            List<string> data_delivery_wheres = new List<string>();
                            var data_delivery_params = new Dictionary<string, object>();
                            int target_index = 0;
                            foreach (var keyvalue in order_pk)
                            {
                                string pk_name = string.Format("pk{0}", ++target_index);
                                data_delivery_wheres.Add(string.Format(where_list_format, pk_name, pk_name));
                                data_delivery_params.Add(pk_name, Convert.ToString(dict[keyvalue.Value]));
                            }

                            string data_delivery_where = string.Join(" AND ", data_delivery_wheres);

                            string data_delivery_sql = "SELECT task_id FROM data_delivery_log WHERE " + data_delivery_where + " ORDER BY task_id DESC";
                            var max_task_id = await conn.QueryFirstOrDefaultAsync<int>(data_delivery_sql, data_delivery_params);
                            // 0 when the key set has no log row yet.
                            dict.Add("last_one_id", max_task_id);
                        }

                        
                        // Each entry holds the pk name/value pairs that identify one row to delete
                        // before the inserts.
                        var temp_deleted_targets = new List<Dictionary<string, object>>();
                        var data_delivery_log_dicts = new List<Dictionary<string, object>>();
                        var new_dicts = new List<Dictionary<string, object>>();
                        foreach (var dict in dicts)
                        {
                            // Skips rows whose latest logged task_id is equal to or newer than the
                            // incoming one.
                            if ((int)dict["last_one_id"] < task_id)
                            {
                                var temp_deleted_target = new Dictionary<string, object>();
                                var data_delivery_log_dict = new Dictionary<string, object>();
                                int index = 0;
                                data_delivery_log_dict.Add("@target_table", targetTable);

                                //*** 把targetTable指定該筆pk用的 key的名稱，key值修改成@key, 舊key刪除，並把上面argument追加進data_delivery_log_dict ***
                                foreach (var i in order_pk)
                                {
                                    data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), dict[i.Value]);
                                    // A null pk value is logged but neither recorded for deletion
                                    // nor renamed.
                                    if(dict[i.Value] != null)
                                    {
                                        // Only keys without "@" are renamed; a key already
                                        // starting with "@" is left as is.
                                        if (i.Value.Substring(0, 1) != "@")
                                        {
                                            // The delete target keeps the unprefixed name,
                                            // matching the "x = @x" conditions built later.
                                            temp_deleted_target.Add(i.Value, dict[i.Value]);
                                            // Renaming to "@x" after copying the value keeps it
                                            // readable for the delete while the insert gets the
                                            // prefixed key.
                                            dict.Add("@" + i.Value, dict[i.Value]);
                                            dict.Remove(i.Value);
                                        }
                                    }
                                }

                                data_delivery_log_dict.Add("@task_id", task_id);
                                // SequenceEqual compares values in order, so two rows with the
                                // same pk values and task yield one log row; e.g. two dicts with
                                // pk1 "A" give a single log entry.
                                bool dataLogIsExists = data_delivery_log_dicts.Any(x => x.Values.SequenceEqual(data_delivery_log_dict.Values));
                                if (!dataLogIsExists)
                                {
                                    data_delivery_log_dicts.Add(data_delivery_log_dict);
                                }
                                // The same value check keeps one delete per distinct pk set.
                                bool targetIsExists = temp_deleted_targets.Any(x => x.Values.SequenceEqual(temp_deleted_target.Values));
                                if (!targetIsExists)
                                {
                                    temp_deleted_targets.Add(temp_deleted_target);
                                }

                                dict.Remove("last_one_id");
                                new_dicts.Add(dict);
                            }
                        }
                        // With no newer rows, nothing is deleted, logged or inserted.
                        if (data_delivery_log_dicts.Count > 0 && new_dicts.Count > 0)
                        {
                            // Distinct on dictionaries compares references, so it removes no more
                            // rows than the Any check already did.
                            data_delivery_log_dicts = data_delivery_log_dicts.Distinct().ToList();
                            List<string> data_delivery_log_properties = data_delivery_log_dicts.First().Keys.ToList();
                            string data_delivery_log_sql = InsertGenerateString(data_delivery_log_properties, "data_delivery_log");

                            await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dicts, trans);

                            //*** 刪除該targetTable之pk，適用於有指定的更動 ***
                            string target_where_str = "";


                            // Reused and cleared for each target so every DELETE gets only its own
                            // conditions.
                            List<string> list_temp_where = new List<string>();
                            foreach (var data in temp_deleted_targets)
                            {
                                list_temp_where.Clear();
                                foreach (var attr in data) {
                                    // Keys in data have no "@", so this gives conditions like
                                    // "device_guid = @device_guid".
                                    var condition = string.Format(where_list_format, attr.Key, attr.Key);
                                    list_temp_where.Add(condition);
                                }

                                target_where_str = string.Join(" AND ", list_temp_where);
                                string target_sql = "DELETE FROM " + targetTable + " WHERE " + target_where_str + "";

                                // One DELETE per distinct pk set, run before any insert so
                                // re-inserted rows are not removed.
                                await conn.ExecuteAsync(target_sql, data, trans);
                            }

                            // Insert columns come from the first kept dict, so all kept dicts must
                            // share its key set.
                            List<string> target_table_properties = new_dicts[0].Keys.ToList();
                            string target_table_sql = InsertGenerateString(target_table_properties, targetTable);

                            // Every kept dict is inserted, including ones whose log or delete
                            // entry was merged as a duplicate.
                            await conn.ExecuteAsync(target_table_sql, new_dicts, trans);
                        }

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Full reload: if any dict is newer than its logged task, every row of targetTable is
        /// deleted and only the newer dicts are inserted.
        /// </summary>
        public async Task PurgeAllInsertFromDataDelivery(int task_id, List<string> pks, List<Dictionary<string, object>> dicts, string targetTable)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        //*** 先取出network的dict裡俱有key裡的pks值，然後撈出每一筆，最後找到最大task_id比較是network下來的大還是已存在的task_id大，
                        //***  如果是network大就做delete並insert，比較小就沒做後續事情(pass) ***
                        Dictionary<int, string> pk_list = new Dictionary<int, string>();
                        // "@" is stripped when matching, as in the other batch methods but not in
                        // PurgeSpecifyInsertFromDataDelivery.
                        foreach (var key in dicts.First())
                        {
                            var _key = key.Key.Replace("@", string.Empty);
                            if (pks.Contains(_key))
                            {
                                var _index = pks.IndexOf(_key);
                                pk_list.Add(_index, key.Key);
                            }
                        }

                        // Orders the pk key names by position in pks for pk1..pkN.
                        var order_pk = pk_list.OrderBy(x => x.Key).ToDictionary(t => t.Key, t => t.Value);


                        foreach (var dict in dicts)
                        {
                            List<string> data_delivery_wheres = new List<string>();
                            var data_delivery_params = new Dictionary<string, object>();
                            int target_index = 0;
                            foreach (var keyvalue in order_pk)
                            {
                                string pk_name = string.Format("pk{0}", ++target_index);
                                data_delivery_wheres.Add(string.Format(where_list_format, pk_name, pk_name));
                                data_delivery_params.Add(pk_name, Convert.ToString(dict[keyvalue.Value]));
                            }

                            string data_delivery_where = string.Join(" AND ", data_delivery_wheres);

                            string data_delivery_sql = "SELECT task_id FROM data_delivery_log WHERE " + data_delivery_where + " ORDER BY task_id DESC";
                            var max_task_id = await conn.QueryFirstOrDefaultAsync<int>(data_delivery_sql, data_delivery_params);
                            dict.Add("last_one_id", max_task_id);
                        }


                        var data_delivery_log_dicts = new List<Dictionary<string, object>>();
                        var new_dicts = new List<Dictionary<string, object>>();
                        foreach (var dict in dicts)
                        {
                            // Dicts not newer than their logged task are left out; as the whole
                            // table is cleared below, their rows are gone too.
                            if ((int)dict["last_one_id"] < task_id)
                            {
                                var data_delivery_log_dict = new Dictionary<string, object>();
                                int index = 0;
                                data_delivery_log_dict.Add("@target_table", targetTable);


                                foreach (var i in order_pk)
                                {
                                    data_delivery_log_dict.Add(string.Format("@pk{0}", ++index), dict[i.Value]);
                                }

                                data_delivery_log_dict.Add("@task_id", task_id);


                                // No duplicate check here, unlike
                                // PurgeSpecifyInsertFromDataDelivery; each kept dict gets its own
                                // log row.
                                data_delivery_log_dicts.Add(data_delivery_log_dict);
                                dict.Remove("last_one_id");
                                new_dicts.Add(dict);
                            }
                        }
                        // Guards the table wipe: with no newer row the table is not cleared.
                        if (data_delivery_log_dicts.Count > 0 && new_dicts.Count > 0)
                        {
                            List<string> data_delivery_log_properties = data_delivery_log_dicts.First().Keys.ToList();
                            string data_delivery_log_sql = InsertGenerateString(data_delivery_log_properties, "data_delivery_log");

                            await conn.ExecuteAsync(data_delivery_log_sql, data_delivery_log_dicts, trans);

                            //*** 刪除該targetTable全部table ***
                            string target_sql = "DELETE FROM " + targetTable ;

                            // No parameters are needed because the DELETE has no WHERE clause.
                            await conn.ExecuteAsync(target_sql, null, trans);

                            List<string> target_table_properties = new_dicts[0].Keys.ToList();
                            string target_table_sql = InsertGenerateString(target_table_properties, targetTable);

                            // The inserts run after the wipe in the same transaction, so a failing
                            // insert also restores the deleted rows.
                            await conn.ExecuteAsync(target_table_sql, new_dicts, trans);
                        }

                        trans.Commit();
                    }
                    catch (Exception ex)
                    {
                        trans.Rollback();
                        throw ex;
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
