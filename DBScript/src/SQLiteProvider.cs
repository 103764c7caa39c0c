/*
 * Runs queries against SQLite. Each public call exports SQL from the SQLiteQuery in QueryBuilder,
 * binds Params, executes it on a connection picked by GetConnection, and logs the result or the
 * exception through SqlDebug. Every path then calls ReSet, so builder settings last for exactly
 * one execution. While IsBeginTran is set, non-read ExecuteScalar and ExecuteNonQuery calls are
 * only queued into TranList. ExecuteSqlTran runs such a list inside a single SQLiteTransaction.
 * ConvertValue narrows SQLite's 64-bit integers so they can fill int properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

namespace DBScript
{
    #region SQLiteProvider
    /// <summary>
    /// 跨多个SQLite数据源的适配器,先写读操作,写操作,再写事务操作
    /// </summary>
    public class SQLiteProvider : ProviderBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dsConfig">数据连接配置表</param>
        /// <param name="distributed">是否分布式</param>
        /// <param name="rw_separate">是否读写分离</param>
        public SQLiteProvider(DBScriptConfig dsConfig, bool distributed, bool rw_separate)
            : base(dsConfig, distributed, rw_separate)
        {
            // SQLite's function returning the rowid of the most recent insert on the same
            // connection.
            this.LastInsert_ID_SQL = "select last_insert_rowid();";

            // Builder and parameter list begin in the same state ReSet restores after each
            // execution.
            this.QueryBuilder = new SQLiteQuery(); //实例化查询生产类
            this.Params = new List<DBParam>(); //实例化参数类
        }

        #region 相关函数
        /// <summary>
        /// 获取SQLiteConnection连接对象
        /// </summary>
        /// <returns>SQLiteConnection</returns>
        SQLiteConnection GetConnection(QueryType qty)
        {
            //如果设置了本次切换数据库,则直接切换
            if (this.IsSwitch && !string.IsNullOrEmpty(this.CurConnName))
            {
                // An active switch with a connection name overrides routing by qty; each call
                // builds a new, closed connection from that config entry.
                return new SQLiteConnection(DBConfigs[CurConnName].ConnectionString);
            }

            // Without a switch, the config entry name comes from GetConnName for this query type.
            string connName = GetConnName(qty);
            return new SQLiteConnection(DBConfigs[connName].ConnectionString);
        }

        /// <summary>
        /// 返回分页数据,自己结合数据库定义
        /// </summary>
        /// <param name="index">页数index</param>
        /// <param name="size">每页大小</param>
        /// <returns>data</returns>
        public override IDBBase Page(int index, int size)//重载
        {
            // Page numbers are 1-based: index 2, size 10 gives (2-1)*10+1 = 11, so rows 11 to 20;
            // index 1 gives first row 1.
            int first = (index - 1) * size + 1;
            return this.LimitFirst(first).LimitLengh(size);
        }

        /// <summary>
        /// 转换数据:SQLite的INTEGER返回Int64,能放入Int32时转为Int32,以便映射int属性
        /// </summary>
        protected override object ConvertValue(object obj)
        {
            // Checks the range before casting, so 42L becomes int 42 while 3000000000L stays long;
            // values that are not long, such as strings or doubles, pass through unchanged.
            if (obj is long && (long)obj >= int.MinValue && (long)obj <= int.MaxValue)
            {
                return (int)(long)obj;
            }
            return obj;
        }
        #endregion

        #region 复制参数
        /// <summary>
        /// datareader 
        /// </summary>
        /// <returns>IDataReader</returns>
        public override IDataReader GetReader()//重载
        {
            // Reads use the list form from ExportList; the execute methods use ExportSql instead.
            string cmdText = this.QueryBuilder.ExportList(); //获取sql语句
            BeginTime = DateTime.Now; //设置起始时间

            // Not wrapped in using because the returned reader still needs the connection;
            // CommandBehavior.CloseConnection closes it when the reader is closed.
            SQLiteConnection conn = this.GetConnection(QueryType.Read);
            SQLiteCommand cmd = new SQLiteCommand(cmdText, conn);

            SQLiteDataReader sdr;
            try
            {
                // Opening here means PrepareCommand sees the Open state and skips its own Open.
                conn.Open();
                this.PrepareCommand(conn, cmd, cmdText, this.Params);

                this.QueryStr = cmd.CommandText;
                sdr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                cmd.Parameters.Clear();

                SqlDebug(
                        string.Format(
                           @"
SqlOperate:{0}
Table:{1}
Conn:{2}
CommandText:
{3}
Parameters:
{4}RunTime:{5}毫秒
",
                           QueryType.Read.ToString(),
                           QueryBuilder.Table,
                           string.Format("{0}@{1}", this.GetConnName(QueryType.Read), conn.DataSource),
                           QueryStr,
                           ParamsDebug(this.Params),
                           RunTime()//计算时间
                           ));
                return sdr;

            }
            catch (SQLiteException ex)
            {
                // No reader was handed out, so the connection is closed here before logging and
                // rethrowing.
                conn.Close();
                SqlDebug(
                       string.Format(
@"
SqlOperate:{0}
Table:{1}
Conn:{2}
Exception:
{3}
RunTime:{4}毫秒
"
,
QueryType.Read.ToString(),
QueryBuilder.Table,
string.Format("{0}@{1}", this.GetConnName(QueryType.Read), conn.DataSource),
ex.ToString(),
RunTime()//计算时间
));
                throw;
            }
            finally
            {
                // Resets on both paths; the builder and Params are gone once the reader is
                // returned, but the reader is unaffected.
                ReSet();
            }
        }

        /// <summary>
        /// 返回第一条记录的第一字段的值
        /// </summary>
        /// <returns>object</returns>
        public override object ExecuteScalar(QueryType qty)//重载
        {
            // Exported before the transaction check so a queued item holds the final text of the
            // current builder.
            string cmdText = this.QueryBuilder.ExportSql(); //获取sql语句

            //放入事务
            if (IsBeginTran && qty != QueryType.Read)
            {
                // The item stores the current Params list by reference; ReSet assigns a fresh list
                // rather than clearing it, so the queued parameters stay intact.
                this.TranList.Add(new TransactionItem() { TranSQL = cmdText, TranParams = this.Params });

                ReSet();

                // Null signals a queued statement; QueryType.Read calls never queue and run
                // immediately even during a transaction.
                return null;
            }

            BeginTime = DateTime.Now; //设置起始时间

            // using closes the connection whether the method returns or throws; PrepareCommand
            // opens it.
            using (SQLiteConnection conn = this.GetConnection(qty))
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    try
                    {
                        this.PrepareCommand(conn, cmd, cmdText, this.Params);

                        this.QueryStr = cmd.CommandText;
                        object val = cmd.ExecuteScalar();
                        cmd.Parameters.Clear();

                        SqlDebug(
                               string.Format(
                                   @"
SqlOperate:{0}
Table:{1}
Conn:{2}
CommandText:
{3}
Parameters:
{4}RunTime:{5}毫秒
",
                                   qty.ToString(),
                                   QueryBuilder.Table,
                                   string.Format("{0}@{1}", this.GetConnName(qty), conn.DataSource),
                                   QueryStr,
                                   ParamsDebug(this.Params),
                                   RunTime()//计算时间
                                   ));

                        // Both no row (null) and a SQL NULL (DBNull.Value) are returned as null.
                        if (!Object.Equals(val, null) && !Object.Equals(val, DBNull.Value))
                        {
                            return val;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (SQLiteException ex)
                    {
                        SqlDebug(
                               string.Format(
@"
SqlOperate:{0}
Table:{1}
Conn:{2}
Exception:
{3}
RunTime:{4}毫秒
"
,
qty.ToString(),
QueryBuilder.Table,
string.Format("{0}@{1}", this.GetConnName(qty), conn.DataSource),
ex.ToString(),
RunTime()//计算时间
));
                        // Rethrows with the original stack trace; finally still runs ReSet.
                        throw;
                    }
                    finally
                    {
                        // Runs after the logging above, which still needs QueryBuilder.Table and
                        // Params.
                        ReSet();
                    }
                }
            }
        }

        /// <summary>
        /// ExecuteNonQuery方法
        /// </summary>
        /// <returns>lngth</returns>
        public override int ExecuteNonQuery(QueryType qty)//重载
        {
            string cmdText = this.QueryBuilder.ExportSql(); //获取sql语句

            //放入事务
            if (IsBeginTran && qty != QueryType.Read)
            {
                this.TranList.Add(new TransactionItem() { TranSQL = cmdText, TranParams = this.Params });

                ReSet();

                // Queued statements report 0 rows; the actual count is only known when
                // ExecuteSqlTran executes them.
                return 0;
            }

            BeginTime = DateTime.Now; //设置起始时间

            using (SQLiteConnection conn = this.GetConnection(qty))
            {
                using (SQLiteCommand cmd = new SQLiteCommand())
                {
                    try
                    {
                        this.PrepareCommand(conn, cmd, cmdText, this.Params);

                        this.QueryStr = cmd.CommandText;
                        // Affected-row count as reported by the SQLite command.
                        int val = cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();

                        SqlDebug(
                                string.Format(
                                    @"
SqlOperate:{0}
Table:{1}
Conn:{2}
CommandText:
{3}
Parameters:
{4}RunTime:{5}毫秒
",
                                    qty.ToString(),
                                    QueryBuilder.Table,
                                    string.Format("{0}@{1}", this.GetConnName(qty), conn.DataSource),
                                    QueryStr,
                                    ParamsDebug(this.Params),
                                    RunTime()//计算时间
                                    ));

                        return val;
                    }
                    catch (SQLiteException ex)
                    {
                        SqlDebug(
                                   string.Format(
@"
SqlOperate:{0}
Table:{1}
Conn:{2}
Exception:
{3}
RunTime:{4}毫秒
"
,
qty.ToString(),
QueryBuilder.Table,
string.Format("{0}@{1}", this.GetConnName(qty), conn.DataSource),
ex.ToString(),
RunTime()//计算时间
));
                        throw;
                    }
                    finally
                    {
                        // Discards the builder after success or failure, so a failed statement is
                        // not carried into the next call.
                        ReSet();
                    }
                }
            }
        }

        /// <summary>
        /// 执行多条SQL语句，事务,按DataBase分散事务
        /// </summary>
        /// <param name="tranList">SQL语句集合</param>
        public override int ExecuteSqlTran(List<TransactionItem> tranList)//重载
        {
            // Sum of affected rows over all items; an empty tranList commits an empty transaction
            // and returns 0.
            int val = 0;

            BeginTime = DateTime.Now; //设置起始时间

            // A single connection runs every item, selected as a Transaction-type connection or
            // the switched one, so all items target the same database file.
            using (SQLiteConnection conn = this.GetConnection(QueryType.Transaction))
            {
                // The transaction can only start on an open connection; PrepareCommand then sees
                // it open and does not reopen it.
                conn.Open(); //在事务开始前打开连接

                SqlDebug(
                        string.Format(
                            @"
SqlOperate:{0}
StartTime:{1}
Conn:{2}
",
                            "事务开始",
                            DateTime.Now,
                            string.Format("{0}@{1}", this.GetConnName(QueryType.Transaction), conn.DataSource)
                            ));

                using (SQLiteTransaction tran = conn.BeginTransaction())
                {
                    // The command is shared by all items; the Parameters.Clear after each
                    // execution keeps earlier parameters out of later items.
                    SQLiteCommand cmd = new SQLiteCommand();

                    try
                    {
                        foreach (TransactionItem tranItem in tranList)
                        {
                            string cmdText = tranItem.TranSQL;
                            List<DBParam> cmdParms = tranItem.TranParams;

                            // An item with empty TranSQL keeps the previous item's CommandText,
                            // since PrepareCommand only sets non-empty text.
                            this.PrepareCommand(conn, cmd, cmdText, cmdParms);

                            this.QueryStr = cmd.CommandText;
                            // Binding the command to tran makes each item part of the same commit
                            // or rollback.
                            cmd.Transaction = tran;
                            val += cmd.ExecuteNonQuery(); //这里会累加影响行数
                            cmd.Parameters.Clear();

                            SqlDebug(
                                     string.Format(
                                         @"
SqlOperate:{0}
Table:{1}
Conn:{2}
CommandText:
{3}
Parameters:
{4}RunTime:{5}毫秒
",
                                         QueryType.Transaction.ToString(),
                                         QueryBuilder.Table,
                                         string.Format("{0}@{1}", this.GetConnName(QueryType.Transaction), conn.DataSource),
                                         QueryStr,
                                         ParamsDebug(cmdParms),
                                         RunTime()//计算时间
                                         ));
                        }

                        // Reached only when every item executed without throwing.
                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Catches every exception type, undoes all items run so far, then logs and
                        // rethrows.
                        tran.Rollback();

                        SqlDebug(
                            string.Format(
@"
SqlOperate:{0}
Conn:{1}
CommandText:
{2}
StartTime:{3}
"
,
"数据回滚",
string.Format("{0}@{1}", this.GetConnName(QueryType.Transaction), conn.DataSource),
ex.ToString(),
DateTime.Now
));
                        throw;
                    }
                }

                // Logged only on success, since a rethrown exception leaves the method before this
                // point.
                SqlDebug(
                        string.Format(
                            @"
SqlOperate:{0}
StartTime:{1}
Conn:{2}
",
                            "事务结束",
                            DateTime.Now,
                            string.Format("{0}@{1}", this.GetConnName(QueryType.Transaction), conn.DataSource)
                            ));

                // Example: items affecting 2, 0 and 5 rows return 7.
                return val;
            }
        }

        /// <summary>
        /// 准备参数
        /// </summary>
        /// <param name="conn">conn</param>
        /// <param name="cmd">cmd</param>
        /// <param name="cmdText">cmdText</param>
        /// <param name="cmdParms">cmdParms</param>
        void PrepareCommand(SQLiteConnection conn, SQLiteCommand cmd, string cmdText, List<DBParam> cmdParms)
        {
            // Opens only the closed connections passed by the execute methods; GetReader and
            // ExecuteSqlTran pass connections that are already open.
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;

            // Empty text leaves whatever CommandText the command already had.
            if (!string.IsNullOrEmpty(cmdText))
            {
                cmd.CommandText = cmdText;
                cmd.CommandType = CommandType.Text;
            }
            if (cmdParms != null)
            {
                foreach (DBParam dbParam in cmdParms)
                {
                    // Null Input or InputOutput values are replaced by DBNull.Value on the DBParam
                    // itself, so the caller's object keeps the change; other directions are not
                    // touched.
                    if ((dbParam.Direction == ParameterDirection.InputOutput || dbParam.Direction == ParameterDirection.Input) &&
                        (dbParam.Value == null))
                    {
                        dbParam.Value = DBNull.Value;
                    }
                    // Only the name and value go into SQLiteParameter; Direction is used only for
                    // the null check above.
                    cmd.Parameters.Add(new SQLiteParameter(dbParam.ParameterName, dbParam.Value));
                }
            }
        }
        #endregion

        #region 重置所有值
        /// <summary>
        /// 重置所有值
        /// </summary>
        override protected void ReSet()
        {
            // Assigns new objects instead of clearing the old ones, so Params lists already queued
            // in TranList remain intact.
            this.QueryBuilder = new SQLiteQuery(); //实例化查询生产类
            this.Params = new List<DBParam>();  //实例化参数类
            this.QueryStr = "";
        }
        #endregion
    }
    #endregion
}
