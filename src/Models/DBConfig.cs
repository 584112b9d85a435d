/*
 * Shapes for binding database settings, plus a dictionary-based holder for device replacement
 * data.
 */
using System.Collections.Generic;

namespace Repository.Models
{
    public class DBConfig
    {
        /// <summary>
        /// DatabaseHelper reads both sections and decrypts each of their fields with AESDecrypt
        /// before use.
        /// </summary>
        public MySqlDBConfig MySqlDBConfig { get; set; }
        public MSSqlDBConfig MSSqlDBConfig { get; set; }
    }

    public class MySqlDBConfig
    {
        public string Server { get; set; }
        public string Port { get; set; }
        public string Database { get; set; }
        /// <summary>
        /// Root is placed after "User ID=" for SQL Server and after "user=" for MySQL.
        /// </summary>
        public string Root { get; set; }
        public string Password { get; set; }
    }

    public class MSSqlDBConfig
    {
        public string Server { get; set; }
        public string Port { get; set; }
        public string Database { get; set; }
        public string Root { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// Values are loosely typed objects keyed by string, so callers cast each entry themselves.
    /// </summary>
    public class Device_replace_dict
    {
        public Dictionary<string, object> Device_replace { get; set; }

        public List<Dictionary<string, object>> Device_disaster_dicts { get; set; }
    }
}
