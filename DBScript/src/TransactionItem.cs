/*
 * Carries one SQL statement and its parameters as a single unit of a transaction. TranParams is
 * not initialised, so it is null until assigned.
 */
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.SQLite;
using System.Collections.Concurrent;
using MySql.Data.MySqlClient;
using System.Data.OracleClient;
using DBScript.Utils;

namespace DBScript
{
    /// <summary>
    /// 事务项
    /// </summary>
    public class TransactionItem
    {
        /// <summary>
        /// 执行语句
        /// </summary>
        public string TranSQL { get; set; }
        /// <summary>
        /// 执行参数集
        /// </summary>
        public List<DBParam> TranParams { get; set; }

        public TransactionItem()
        {

        }
    }
}
