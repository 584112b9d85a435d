/*
 * Writes rows to the MySQL store through connections from the base repository, each call inside
 * its own explicit transaction. On success the transaction commits; on any exception it rolls back
 * and the exception is rethrown to the caller. InsertOperatorLog builds an INSERT from the
 * dictionary's keys with the base class generator and lets Dapper bind the dictionary's values.
 * The two manual background task methods hand a new BackgroundService the same open connection and
 * transaction, so its AddTask call runs before this method's commit or rollback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using GenericRepository.Base;
using Repository.BackendRepository.Interface;
using Repository.BaseRepository.Implement;
using Repository.Helper;
using Repository.Models;
using Repository.Services.Implement;

namespace Repository.BackendRepository.Implement
{
    public class BackendRepository : BaseRepository.Implement.BaseRepository, IBackendRepository
    {
        /// <summary>
        /// Reassigned on every manual insert call, so it holds the service from the most recent
        /// call on this instance.
        /// </summary>
        BackgroundService backgroundService;
        #region contructor
        public BackendRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
            // Every repository derived from this class inherits this database choice.
            UseDB = "MYSQL";
        }
        #endregion
        public void InsertOperatorLog(Dictionary<string, object> dict, string Table_name)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // The same dictionary supplies both the column list and Dapper's parameter
                        // values, so its keys must serve as column and parameter names.
                        List<string> dictKeys = dict.Keys.ToList();
                        string query = this.InsertGenerateString(dictKeys, Table_name);
                        conn.Execute(query, dict, trans);
                        trans.Commit();
                    }
                    catch (Exception error)
                    {
                        // Rolling back first means a failed insert leaves no row behind, and the
                        // caller still sees the error.
                        trans.Rollback();
                        throw error;
                    }
                    finally
                    {
                        // The using blocks dispose the transaction and connection again after this
                        // explicit close.
                        conn.Close();
                    }
                }
            }
        }
        public async Task ManualInsertBackgroundServiceTask(string building_ip, string building_guid, string target_table, string mode, List<Dictionary<string, object>> parameter = null)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        // The service is built per call around this call's connection and
                        // transaction, so it runs inside the scope of the commit below.
                        this.backgroundService = new BackgroundService(conn, trans);
                        // Empty strings are passed in place of building_ip and building_guid,
                        // which this method does not otherwise use.
                        await this.backgroundService.AddTask("", "", target_table, mode, parameter);
                        trans.Commit();
                    }
                    catch (Exception error)
                    {
                        trans.Rollback();
                        throw error;
                    }
                    finally
                    {
                        conn.Close();
                    }
                }
            }
        }
        public async Task ManualInsertFileBackgroundServiceTask(string building_ip, string building_guid, string target_table, List<FileInfo> fileInfos)
        {
            using (IDbConnection conn = GetDbConnection())
            {
                conn.Open();
                using (IDbTransaction trans = conn.BeginTransaction())
                {
                    try
                    {
                        this.backgroundService = new BackgroundService(conn, trans);
                        // This is the file-list overload of AddTask, under the same transaction
                        // handling as the method above.
                        await this.backgroundService.AddTask("", "", target_table, fileInfos);
                        trans.Commit();
                    }
                    catch (Exception error)
                    {
                        trans.Rollback();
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
