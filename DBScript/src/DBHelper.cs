/*
 * Fills objects from the rows of any IDataReader by matching each public property name to a column
 * name. GetList calls Read and hands each current row to GetModel, so GetModel alone reads only
 * the row the reader already points at. The caller opens and disposes the reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace DBScript
{
    public class DBHelper
    {
        #region 成员变量 构造

        /// <summary>
        /// 数据库链接字符串
        /// </summary>
        private string _connectionString = null;
        public string connectionString
        {
            get
            {
                return _connectionString;
            }
            set { _connectionString = value; }
        }
        /// <summary>
        /// 构造函数，传入数据连接字符串
        /// </summary>
        /// <param name="conn"> 数据库连接字符串 </param>
        public DBHelper(string conn)
        {
            connectionString = conn;
        }
        #endregion




        public T GetModel<T>(IDataReader dr) where T : new()
        {
            T model = new T();
            // DeclaredOnly limits filling to properties declared on T itself, so inherited
            // properties stay at their defaults.
            PropertyInfo[] propertys = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.DeclaredOnly | BindingFlags.Instance);
            foreach (PropertyInfo pi in propertys)
            {
                int index;
                try
                {
                    index = dr.GetOrdinal(pi.Name);
                }
                catch (IndexOutOfRangeException)
                {
                    // A property with no column of the same name keeps its default value.
                    continue;
                }
                if (!dr.IsDBNull(index))
                {
                    // NULL columns are skipped. Other values are assigned with no conversion, so
                    // SetValue throws when the column's type differs from the property's type.
                    pi.SetValue(model, dr.GetValue(index), null);
                }
            }
            return model;
        }

        public List<T> GetList<T>(IDataReader dr) where T : new()
        {
            List<T> models = new List<T>();
            while (dr.Read())
            {
                models.Add(GetModel<T>(dr));
            }
            return models;
        }
    }
}
