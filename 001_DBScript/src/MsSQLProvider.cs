using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace DBScript
{
    #region MsSQLProvider
    /// <summary>
    /// 跨多个SqlServer数据源的适配器,先写读操作,写操作,再写事务操作
    /// </summary>
    public class MsSQLProvider : ProviderBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dsConfig">数据连接配置表</param>
        /// <param name="distributed">是否分布式</param>
        /// <param name="rw_separate">是否读写分离</param>
        public MsSQLProvider(DBScriptConfig dsConfig, bool distributed, bool rw_separate)
            : base(dsConfig, distributed, rw_separate)
        {
            // Format template; {0} is filled with the table name, and ident_current reports the
            // last identity value generated for that table by any session.
            this.LastInsert_ID_SQL = "select ident_current('{0}');";

            this.QueryBuilder = new MsSQLQuery(); //实例化查询生产类
            this.Params = new List<DBParam>(); //实例化参数类
        }

        #region 相关函数
        /// <summary>
        /// 获取SqlConnection连接对象
        /// </summary>
        /// <returns>SqlConnection</returns>
        SqlConnection GetConnection(QueryType qty)
        {
            //如果设置了本次切换数据库,则直接切换
            if (this.IsSwitch && !string.IsNullOrEmpty(this.CurConnName))
            {
                return new SqlConnection(DBConfigs[CurConnName].ConnectionString);
            }

            string connName = GetConnName(qty);
            return new SqlConnection(DBConfigs[connName].ConnectionString);
        }

        /// <summary>
        /// 返回分页数据,自己结合数据库定义
        /// </summary>
        /// <param name="index">页数index</param>
        /// <param name="size">每页大小</param>
        /// <returns>data</returns>
        public override IDBBase Page(int index, int size)//重载
        {
            // One-based row window. For example, index 3 and size 10 give a first row of 21 and a
            // length of 10; index 1 starts at row 1.
            int more = (index - 1) * size + 1;
            int less = size;
            return this.LimitFirst(more).LimitLengh(less);
        }
        #endregion

        #region 复制参数
        /// <summary>
        /// datareader 
        /// </summary>
        /// <returns>IDataReader</returns>
        public override IDataReader GetReader()//重载
        {
            string cmdText = this.QueryBuilder.ExportList(); //获取sql语句
            BeginTime = DateTime.Now; //设置起始时间

            SqlConnection conn = this.GetConnection(QueryType.Read);
            SqlCommand cmd = new SqlCommand(cmdText, conn);

            SqlDataReader sdr;
            try
            {
                conn.Open();
                this.PrepareCommand(conn, cmd, cmdText, this.Params);

                this.QueryStr = cmd.CommandText;
                // CloseConnection ties the connection's lifetime to the reader, so the caller must
                // dispose the reader or the connection stays open.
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
                // The connection is not disposed here, because the returned reader still needs it.
                return sdr;

            }
            catch (SqlException ex)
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
QueryType.Read.ToString(),
QueryBuilder.Table,
string.Format("{0}@{1}", this.GetConnName(QueryType.Read), conn.DataSource),
ex.ToString(),
RunTime()//计算时间
));
            }
            finally
            {
                ReSet();
            }
            // A SqlException is only logged. The caller then gets null, and the connection opened
            // at 81 is left open on that path.
            return null;
        }

        /// <summary>
        /// 返回第一条记录的第一字段的值
        /// </summary>
        /// <returns>object</returns>
        public override object ExecuteScalar(QueryType qty)//重载
        {
            string cmdText = this.QueryBuilder.ExportSql(); //获取sql语句

            //放入事务
            if (IsBeginTran && qty != QueryType.Read)
            {
                // The current Params list is queued by reference. ReSet then assigns a new list
                // rather than clearing this one, so the queued item keeps its parameters.
                this.TranList.Add(new TransactionItem() { TranSQL = cmdText, TranParams = this.Params });

                ReSet();

                return null;
            }

            BeginTime = DateTime.Now; //设置起始时间

            using (SqlConnection conn = this.GetConnection(qty))
            {
                using (SqlCommand cmd = new SqlCommand())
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

                        // Both a null and a DBNull result come back as null, so callers cannot
                        // tell "no row" from "NULL value".
                        if (!Object.Equals(val, null) && !Object.Equals(val, DBNull.Value))
                        {
                            return val;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (SqlException ex)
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
                    }
                    finally
                    {
                        ReSet();
                    }
                }
            }
            return null;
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

                // A queued write returns 0 affected rows; the real count comes later from
                // ExecuteSqlTran.
                return 0;
            }

            BeginTime = DateTime.Now; //设置起始时间

            using (SqlConnection conn = this.GetConnection(qty))
            {
                using (SqlCommand cmd = new SqlCommand())
                {
                    try
                    {
                        this.PrepareCommand(conn, cmd, cmdText, this.Params);

                        this.QueryStr = cmd.CommandText;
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

                        ReSet();

                        return val;
                    }
                    catch (SqlException ex)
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
                    }
                }
            }
            // Reached only after a SqlException. Unlike ExecuteScalar, this path has no finally
            // block, so ReSet is not called and the builder state carries over into the next call.
            return 0;
        }

        /// <summary>
        /// 执行多条SQL语句，事务,按DataBase分散事务
        /// </summary>
        /// <param name="tranList">SQL语句集合</param>
        public override int ExecuteSqlTran(List<TransactionItem> tranList)//重载
        {
            int val = 0;

            BeginTime = DateTime.Now; //设置起始时间

            using (SqlConnection conn = this.GetConnection(QueryType.Transaction))
            {
                // The connection is opened before BeginTransaction, because that call needs an
                // open connection.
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

                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    SqlCommand cmd = new SqlCommand();

                    try
                    {
                        // One command object is reused for every item. Its parameters are cleared
                        // after each run, so values from one item do not leak into the next.
                        foreach (TransactionItem tranItem in tranList)
                        {
                            string cmdText = tranItem.TranSQL;
                            List<DBParam> cmdParms = tranItem.TranParams;

                            this.PrepareCommand(conn, cmd, cmdText, cmdParms);

                            this.QueryStr = cmd.CommandText;
                            cmd.Transaction = tran;
                            // The counts from each statement are summed; for example, statements
                            // touching 2 and 3 rows give 5.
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

                        tran.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any exception rolls back every statement in the batch. It is not
                        // rethrown, and val may already hold the counts from statements that ran
                        // before the failure.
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
                    }
                }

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
        void PrepareCommand(SqlConnection conn, SqlCommand cmd, string cmdText, List<DBParam> cmdParms)
        {
            if (conn.State != ConnectionState.Open)
                conn.Open();

            cmd.Connection = conn;

            if (!string.IsNullOrEmpty(cmdText))
            {
                cmd.CommandText = cmdText;
                cmd.CommandType = CommandType.Text;
            }
            if (cmdParms != null)
            {
                foreach (DBParam dbParam in cmdParms)
                {
                    // A null input value is turned into DBNull, since ADO.NET needs DBNull to send
                    // a SQL NULL. This changes the caller's DBParam object in place.
                    if ((dbParam.Direction == ParameterDirection.InputOutput || dbParam.Direction == ParameterDirection.Input) &&
                        (dbParam.Value == null))
                    {
                        dbParam.Value = DBNull.Value;
                    }
                    // Only the name and value are copied across; the Direction is not passed to
                    // the SqlParameter.
                    cmd.Parameters.Add(new SqlParameter(dbParam.ParameterName, dbParam.Value));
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
            // A fresh builder and parameter list are created for each statement, so one call's
            // table, filter and parameters never reach the next call.
            this.QueryBuilder = new MsSQLQuery(); //实例化查询生产类
            this.Params = new List<DBParam>();  //实例化参数类
            this.QueryStr = "";
        }
        #endregion
    }
    #endregion
}
