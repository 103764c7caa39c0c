/*
 * Converts between database values and .NET types: nullable database integers become a sentinel
 * int, and a CLR type is mapped to a DbType for parameters.
 */
using System;
using System.Data;

namespace DBScript.Utils
{
    public static class TypeConvert
    {


        public static int ToInt32(object dbValue)
        {
            if (dbValue == null || dbValue == DBNull.Value)
            {
                // Int32.MinValue stands for a null or DBNull value. Any other value goes to
                // Convert.ToInt32, which throws if it cannot convert.
                return Int32.MinValue;
            }
            else
            {
                return Convert.ToInt32(dbValue);
            }
        }

        /// <summary>
        /// 转换C#类型为数据库类型
        /// </summary>
        /// <param name="sysType"></param>
        /// <returns></returns>
        public static DbType GetDbType(Type sysType)
        {
            DbType dt = DbType.String;


            // Matches on Type.Name, so only these six simple names are recognised. Others such as
            // Int64, Decimal or Nullable`1 (for int?) fall back to DbType.String.
            switch (sysType.Name)
            {
                case "String":
                    dt = DbType.String;
                    break;
                case "Int32":
                    dt = DbType.Int32;
                    break;
                case "DateTime":
                    dt = DbType.DateTime;
                    break;
                case "Double":
                    dt = DbType.Double;
                    break;
                case "Boolean":
                    dt = DbType.Boolean;
                    break;
                case "Guid":
                    dt = DbType.Guid;
                    break;
            }
            return dt;
        }
    }
}
