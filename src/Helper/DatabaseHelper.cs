/*
 * Builds SQL Server and MySQL connection strings from the database settings bound through the
 * options system. Each getter creates an EDFunction and passes every stored field through
 * AESDecrypt on every call before joining the results. A field that fails to decrypt is used
 * exactly as stored, because AESDecrypt returns its input when it fails.
 */
using Microsoft.Extensions.Options;
using Repository.Models;

namespace Repository.Helper
{
    /// <summary>
    /// 資料庫Helper
    /// </summary>
    public class DatabaseHelper : IDatabaseHelper
    {
        private MySqlDBConfig _mySqlDBConfig;
        private MSSqlDBConfig _msSqlDBConfig;

        /// <summary>
        /// Copies both sections out of the bound DBConfig once. If a section is absent from
        /// configuration, its field stays null and the matching getter throws on its first property
        /// access.
        /// </summary>
        public DatabaseHelper(IOptions<DBConfig> dbConfig)
        {
            _mySqlDBConfig = dbConfig.Value.MySqlDBConfig;
            _msSqlDBConfig = dbConfig.Value.MSSqlDBConfig;
        }

        public string GetMSSqlConnectionString()
        {
            EDFunction eDFunction = new EDFunction();
            string Server = eDFunction.AESDecrypt(_msSqlDBConfig.Server);
            string Database = eDFunction.AESDecrypt(_msSqlDBConfig.Database);
            string root = eDFunction.AESDecrypt(_msSqlDBConfig.Root);
            string password = eDFunction.AESDecrypt(_msSqlDBConfig.Password);
            string port = eDFunction.AESDecrypt(_msSqlDBConfig.Port);
            // SQL Server takes the port after a comma in the data source, so server "db1" with
            // port "1433" gives "data source=db1,1433".
            string conString = "data source=" + Server + "," + port + ";initial catalog=" + Database + ";User ID=" + root + ";Password=" + password;

            return conString;
        }

        public string GetMySqlConnectionString()
        {
            EDFunction eDFunction = new EDFunction();
            string Server = eDFunction.AESDecrypt(_mySqlDBConfig.Server);
            string port = eDFunction.AESDecrypt(_mySqlDBConfig.Port);
            string Database = eDFunction.AESDecrypt(_mySqlDBConfig.Database);
            string root = eDFunction.AESDecrypt(_mySqlDBConfig.Root);
            string password = eDFunction.AESDecrypt(_mySqlDBConfig.Password);
            // MySQL takes the port as its own key, and the charset and Allow User Variables
            // settings are appended to every string.
            string conString = "server=" + Server + ";port=" + port + ";database=" + Database + ";user=" + root +
                ";password=" + password + ";charset=utf8;Allow User Variables=True;";

            return conString;
        }
    }
}
