/*
 * Builds an IDBBase provider from the DBScript configuration section or from connection nodes the
 * caller supplies. Name-based overloads read the section, then copy its debug settings and the
 * nodes whose names appear in a comma-separated list into a new DBScriptConfig; dictionary
 * overloads wrap the given nodes in a fresh DBScriptConfig. All paths end in the DBScriptConfig
 * overload, which picks the provider class from the first node's DbType and passes the distributed
 * and read/write-separation flags through. Overloads that take no flags set distributed when more
 * than one connection is named and always enable read/write separation.
 */
using System.Collections.Generic;
using System.Configuration; //添加引用System.Configuration

namespace DBScript
{
    /// <summary>
    /// 数据库工厂类
    /// </summary>
    public class DBFactory
    {
        /// <summary>
        /// 获得链接字符串byname
        /// </summary>
        /// <returns>connstr</returns>
        public static string GetConnectionString(string name)
        {
            DBScriptConfig config = ConfigurationManager.GetSection("DBScript") as DBScriptConfig;
            // An unknown name yields an empty string rather than an exception.
            if (config.DbConfigs.ContainsKey(name))
            {
                return config.DbConfigs[name].ConnectionString;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取配置文件中默认数据库链接的实例
        /// </summary>
        /// <returns>IDBBase</returns>
        public static IDBBase GetDbProvider()
        {
            // Uses the config name DBScript, so the default connection is the node with that name.
            return GetDbProvider("DBScript");
        }

        /// <summary>
        /// 根据数据库config类型获取对应的实例
        /// </summary>
        /// <param name="name">config名</param>
        /// <returns>IDBBase</returns>
        public static IDBBase GetDbProvider(string name)
        {
            // A list such as "Db2,Db1" splits into two parts and counts as distributed; a single
            // name does not.
            bool distributed = name.Split(',').Length > 1; //是否分布式
            return GetDbProvider(name, distributed, true);
        }

        /// <summary>
        /// 根据数据库config类型获取对应的实例
        /// </summary>
        /// <param name="name">config名,依次逗号隔开,Db2,Db1</param>
        /// <param name="distributed">是否分布式</param>
        /// <param name="rw_separate">是否读写分离</param>
        /// <returns>IDBBase</returns>
        public static IDBBase GetDbProvider(string name, bool distributed, bool rw_separate)
        {
            DBScriptConfig config = ConfigurationManager.GetSection("DBScript") as DBScriptConfig;
            DBScriptConfig newConfig = new DBScriptConfig();

            // Only these debug settings and the matching nodes carry over into the new config.
            newConfig.IsDebug = config.IsDebug;
            newConfig.DebugFilePath = config.DebugFilePath;

            //必须先开始配置初始化
            string tempname = "," + name + ",";
            foreach (DBConfigNode item in config.DbConfigs.Values)
            {
                // Wrapping both sides in commas makes this a whole-name match: ",Db2,Db1,"
                // contains ",Db1," but not ",Db10,". Nodes are added in the section's order, not
                // in the order the names were listed.
                if (tempname.Contains("," + item.Name + ","))
                {
                    newConfig.DbConfigs.Add(item.Name, item);
                }
            }

            return GetDbProvider(newConfig, distributed, rw_separate);
        }

        /// <summary>
        /// 多数据库连接获得Provider.
        /// </summary>
        /// <param name="dbConfigs">多连接字符串+类型</param>
        /// <returns>IDBBase</returns>
        public static IDBBase GetDbProvider(Dictionary<string, DBConfigNode> dbConfigs)
        {
            bool distributed = false; //是否分布式
            if (dbConfigs.Count > 1)
            {
                distributed = true;
            }
            return GetDbProvider(dbConfigs, distributed, true);
        }

        /// <summary>
        /// 多数据库连接获得Provider.
        /// </summary>
        /// <param name="dbConfigs">多连接字符串+类型.</param>
        /// <param name="distributed">是否分布式</param>
        /// <param name="rw_separate">是否读写分离</param>
        /// <returns>IDBBase</returns>
        public static IDBBase GetDbProvider(Dictionary<string, DBConfigNode> dbConfigs, bool distributed, bool rw_separate)
        {
            // The new config carries only the nodes; its other settings keep whatever the
            // DBScriptConfig constructor gives them.
            DBScriptConfig config = new DBScriptConfig();
            config.DbConfigs = dbConfigs;
            return GetDbProvider(config, distributed, rw_separate);
        }

        /// <summary>
        /// 获得Provider.
        /// </summary>
        /// <returns>数据库提供者工厂类</returns>
        public static IDBBase GetDbProvider(DBScriptConfig config, bool distributed, bool rw_separate)
        {
            IDBBase dbBase = null;
            // Stays MsSQL when the node collection is empty, so an empty config still gets an
            // MsSQLProvider.
            DataBaseType dbType = DataBaseType.MsSQL;

            // Only the first enumerated node's DbType is read; the other nodes do not affect which
            // provider is built.
            foreach (DBConfigNode node in config.DbConfigs.Values)
            {
                dbType = node.DbType;
                break;
            }

            switch (dbType.ToString())
            {
                case "MsSQL":
                    {
                        dbBase = new MsSQLProvider(config, distributed, rw_separate);
                        break;
                    }
                case "MsSQL2k":
                    {
                        dbBase = new MsSQL2kProvider(config, distributed, rw_separate);
                        break;
                    }
                case "MySQL":
                    {
                        dbBase = new MySQLProvider(config, distributed, rw_separate);
                        break;
                    }
                case "SQLite":
                    {
                        dbBase = new SQLiteProvider(config, distributed, rw_separate);
                        break;
                    }
                default:
                    // Any DataBaseType value without a case here throws.
                    throw new System.Exception("没有匹配的适配器！");
            }
            return dbBase;
        }
    }
}
