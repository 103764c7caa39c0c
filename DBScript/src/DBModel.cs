/*
 * Base entity type that carries a primary key name and a table name, both empty strings by
 * default.
 */
using System;

namespace DBScript
{
    #region DBModel
    /// <summary>
    /// 实例化类
    /// </summary>
    [Serializable]
    public class DBModel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DBModel()
        {
        }

        private string _PrimaryKey = "";
        /// <summary>
        /// 主键
        /// </summary>
        public string PrimaryKey
        {
            set { _PrimaryKey = value; }
            get { return _PrimaryKey; }
        }

        private string _TableName = "";
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName
        {
            set { _TableName = value; }
            get
            {
                // With no name set, the runtime type name is used, so a subclass named Order maps
                // to table "Order" until TableName is assigned.
                if (string.IsNullOrEmpty(_TableName))
                {
                    return GetType().Name;
                }
                else
                {
                    return _TableName;
                }
            }
        }
    }
    #endregion
}
