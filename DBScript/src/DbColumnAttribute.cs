using System;

namespace DBScript
{
    /// <summary>
    /// 属性与表对应
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class DbColumnAttribute : Attribute
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DbColumnAttribute() { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        public DbColumnAttribute(string name)
        {
            this._Name = name;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="isAuto">是否由数据库生成</param>
        public DbColumnAttribute(string name, bool isAuto)
        {
            // isAuto marks a column whose value the database fills in, such as an identity column.
            this._Name = name;
            this._IsDbGenerate = isAuto;
        }

        private string _Name;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name
        {
            set { _Name = value; }
            get { return _Name; }
        }

        /// <summary>
        /// Defaults to false, so the column is treated as one the caller supplies.
        /// </summary>
        private bool _IsDbGenerate;
        /// <summary>
        /// 是否由数据库生成
        /// </summary>
        public bool IsDbGenerate
        {
            set { _IsDbGenerate = value; }
            get { return _IsDbGenerate; }
        }
    }
}
