/*
 * Holds one named database connection entry: a key, a connection string and a DataBaseType.
 * DBFactory matches Name against the requested config names, reads DbType from the first node to
 * choose a provider class, and GetConnectionString returns ConnectionString by name.
 */
namespace DBScript
{
    #region DBDataBase
    /// <summary>
    /// 数据架构配置连接
    /// </summary>
    public class DBConfigNode
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBConfigNode() { }

        private string _name;
        /// <summary>
        /// 链接key
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _connectionString;
        /// <summary>
        /// 链接
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        private DataBaseType _dbType;
        /// <summary>
        /// 类型
        /// </summary>
        public DataBaseType DbType
        {
            get { return _dbType; }
            set { _dbType = value; }
        }
    }
    #endregion
}
