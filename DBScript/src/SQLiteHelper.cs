/*
 * Runs SQLite commands and returns their results in four shapes: an affected-row count, a single
 * scalar value, a forward-only reader, or a filled DataSet. Each shape has an overload that builds
 * its own connection from SQLiteConnectionString and one that runs on the connection of a
 * caller-supplied SQLiteTransaction. Each also has a shorter form that always treats the command
 * as text. The self-connecting overloads open and close a fresh connection on every call, except
 * the reader overload, whose connection closes when its reader closes. The transactional overloads
 * leave the connection open, and the caller then commits or rolls back and closes it.
 */
#region NameSpace Reference

using System.Data.SQLite;
using System.Data;

#endregion

namespace DBScript
{
    #region SQLiteHelper
    /// <summary>
    /// SQLite帮助类
    /// </summary>
    public class SQLiteHelper
    {
        #region 私有变量

        /// <summary>
        /// Each overload without a transaction argument reads this value when it is called, so a
        /// new value takes effect on the next call.
        /// </summary>
        private string _SQLiteConnectionString;

        /// <summary>
        /// 数据库连接字符串
        /// </summary>
        public string SQLiteConnectionString
        {
            get { return _SQLiteConnectionString; }
            set { _SQLiteConnectionString = value; }
        }
        #endregion

        /// <summary>
        /// 构造函数，传入数据连接字符串
        /// </summary>
        /// <param name="conn"> 数据库连接字符串 </param>
        public SQLiteHelper(string conn)
        {
            //获取连接字符串_SQLiteConnectionString
            SQLiteConnectionString = conn;
        }
        #region ExecuteNonQuery 方法
        #region 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程

        /// <summary>
        /// 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回受影响的行数</returns>

        public int ExecuteNonQuery(string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //创建一个SQLiteConnection
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString))
            {
                //创建一个命令
                SQLiteCommand command = new SQLiteCommand(commandText, conn);
                //如果是存储过程，则调用的sql语句是存储过程的名字
                if (isProcedure)
                {
                    // The flag only sets CommandType. The command text is passed through unchanged
                    // in both cases.
                    command.CommandType = CommandType.StoredProcedure;
                }
                //不是存储过程
                else
                {
                    command.CommandType = CommandType.Text;
                }

                //清空原有的sql参数
                command.Parameters.Clear();

                //添加参数
                foreach (SQLiteParameter SQLitePara in paras)
                {
                    // Leaving out the params arguments gives an empty array and adds no
                    // parameters. Passing an explicit null array makes this loop throw
                    // NullReferenceException.
                    command.Parameters.Add(SQLitePara);
                }

                //打开数据库并执行
                try
                {
                    conn.Open();
                    // Returns the number of rows the statement changed, as reported by the
                    // provider.
                    return command.ExecuteNonQuery();
                }
                finally
                {
                    // Close runs both on success and on an exception, and the enclosing using then
                    // disposes the connection, so no connection is left open after the call.
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回受影响的行数</returns>

        public int ExecuteNonQuery(string commandText, params SQLiteParameter[] paras)
        {
            // Calls the overload above with isProcedure false, so commandText is always run as SQL
            // text.
            return ExecuteNonQuery(commandText, false, paras);
        }
        #endregion

        #region 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程(含事物部分)

        /// <summary>
        /// 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回受影响的行数</returns>

        public int ExecuteNonQuery(SQLiteTransaction trans, string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //定义一个SQLiteConnection
            SQLiteConnection conn = trans.Connection;
            //创建一个命令
            SQLiteCommand command = new SQLiteCommand(commandText, conn);
            //如果是存储过程，则调用的sql语句是存储过程的名字
            if (isProcedure)
            {
                command.CommandType = CommandType.StoredProcedure;
            }
            //不是存储过程
            else
            {
                command.CommandType = CommandType.Text;
            }

            //清空原有的sql参数
            command.Parameters.Clear();

            //添加参数
            foreach (SQLiteParameter SQLitePara in paras)
            {
                command.Parameters.Add(SQLitePara);
            }

            //不为空时启动事务
            if (trans != null)
            {
                // Binding the command to the caller's transaction makes its changes commit or roll
                // back together with the other commands run on that transaction.
                command.Transaction = trans;
            }

            //打开数据库并执行
            try
            {
                // Open throws on a connection that is already open, so it is called only when the
                // transaction's connection is not yet open.
                if (conn.State != ConnectionState.Open) //如果连接是关闭的，则打开
                {
                    conn.Open();
                }

                // The returned count covers this statement only. The changes stay pending until
                // the caller commits, and a rollback undoes them even though a count was returned.
                return command.ExecuteNonQuery();
            }
            finally
            {
                //事务为空时关闭连接
                if (trans == null)
                {
                    // When a transaction is present nothing is closed here, because its connection
                    // must stay open until the caller commits or rolls back.
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 用于执行增删改的带参方法，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回受影响的行数</returns>

        public int ExecuteNonQuery(SQLiteTransaction trans, string commandText, params SQLiteParameter[] paras)
        {
            // Text-command shortcut for the transactional overload above.
            return ExecuteNonQuery(trans, commandText, false, paras);
        }
        #endregion
        #endregion

        #region 获取首行首列 方法
        #region 执行查询返回首行首列，可以是sql语句，也可以是存储过程

        /// <summary>
        /// 执行查询返回首行首列，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回首行首列的值</returns>

        public object ExecuteQueryScalar(string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //创建一个连接
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString))
            {
                //创建一个命令
                SQLiteCommand command = new SQLiteCommand(commandText, conn);

                //如果是存储过程，则调用的sql语句是存储过程的名字
                if (isProcedure)
                {
                    command.CommandType = CommandType.StoredProcedure;
                }
                //不是存储过程
                else
                {
                    command.CommandType = CommandType.Text;
                }

                //添加参数
                foreach (SQLiteParameter SQLitePara in paras)
                {
                    command.Parameters.Add(SQLitePara);
                }

                //打开数据库并执行
                try
                {
                    conn.Open();
                    // ExecuteScalar returns the first column of the first row. It returns null
                    // when the query yields no rows and DBNull.Value when that cell is NULL, so
                    // callers must handle both cases before casting.
                    return command.ExecuteScalar();
                }
                finally
                {
                    // The connection closes even when ExecuteScalar throws, so a failed query
                    // leaves no connection open.
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 执行查询返回首行首列，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回首行首列的值</returns>
        public object ExecuteQueryScalar(string commandText, params SQLiteParameter[] paras)
        {
            // Text-only shortcut that passes isProcedure as false.
            return ExecuteQueryScalar(commandText, false, paras);
        }
        #endregion

        #region 执行查询返回首行首列，可以是sql语句，也可以是存储过程(含事物部分)

        /// <summary>
        /// 执行查询返回首行首列，可以是sql语句，也可以是存储过程，用于有参查询
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回首行首列的值</returns>

        public object ExecuteQueryScalar(SQLiteTransaction trans, string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //定义一个SQLiteConnection
            SQLiteConnection conn = trans.Connection;
            //创建一个命令
            SQLiteCommand command = new SQLiteCommand(commandText, conn);

            //如果是存储过程，则调用的sql语句是存储过程的名字
            if (isProcedure)
            {
                command.CommandType = CommandType.StoredProcedure;
            }
            //不是存储过程
            else
            {
                command.CommandType = CommandType.Text;
            }

            //清空原有的sql参数
            command.Parameters.Clear();

            //添加参数
            foreach (SQLiteParameter SQLitePara in paras)
            {
                command.Parameters.Add(SQLitePara);
            }

            //不为空时启动事务
            if (trans != null)
            {
                command.Transaction = trans;
            }

            //打开数据库并执行
            try
            {
                if (conn.State != ConnectionState.Open)//如果连接是关闭的，则打开
                {
                    conn.Open();
                }
                // The query runs inside the caller's transaction, and the connection stays open
                // afterwards because the finally block closes it only when there is no
                // transaction.
                return command.ExecuteScalar();
            }
            finally
            {
                //事务为空时关闭连接
                if (trans == null)
                {
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 执行查询返回首行首列，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回首行首列的值</returns>
        public object ExecuteQueryScalar(SQLiteTransaction trans, string commandText, params SQLiteParameter[] paras)
        {
            // Text-command shortcut for the transactional scalar overload above.
            return ExecuteQueryScalar(trans, commandText, false, paras);
        }
        #endregion
        #endregion

        #region 获取一个DataReader 方法
        #region 执行查询，返回DataReader，可以是sql语句，也可以是存储过程

        /// <summary>
        /// 执行查询，返回DataReader，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回SQLiteDataReader对象</returns>

        public SQLiteDataReader ExecuteDataReader(string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {

            //创建一个连接
            SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString);

            //创建一个命令
            SQLiteCommand command = new SQLiteCommand(commandText, conn);

            //如果是存储过程，则调用的sql语句是存储过程的名字
            if (isProcedure)
            {
                command.CommandType = CommandType.StoredProcedure;
            }
            //不是存储过程
            else
            {
                command.CommandType = CommandType.Text;
            }

            //添加参数
            foreach (SQLiteParameter SQLitePara in paras)
            {
                command.Parameters.Add(SQLitePara);
            }

            //打开数据库并执行
            try
            {
                if (conn.State != ConnectionState.Open)//如果连接是关闭的，则打开
                {
                    conn.Open();
                }
                // The connection is not wrapped in using because the returned reader still reads
                // through it. The caller must dispose the reader, and that also closes this
                // connection.
                return command.ExecuteReader(CommandBehavior.CloseConnection);//关闭DataReader时关闭connection连接
            }
            catch
            {
                // Only the failure path closes the connection here. On success the open connection
                // is handed over to the reader.
                conn.Close();//关闭数据库
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }

        }
        /// <summary>
        /// 执行查询，返回DataReader，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回SQLiteDataReader对象</returns>
        public SQLiteDataReader ExecuteDataReader(string commandText, params SQLiteParameter[] paras)
        {
            // Shortcut with isProcedure false. The caller still owns the returned reader and must
            // dispose it to release the connection.
            return ExecuteDataReader(commandText, false, paras);
        }
        #endregion

        #region 执行查询，返回DataReader，可以是sql语句，也可以是存储过程(含事物部分)

        /// <summary>
        /// 执行查询，返回DataReader，可以是sql语句，也可以是存储过程，用于有参查询
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回SQLiteDataReader对象</returns>

        public SQLiteDataReader ExecuteDataReader(SQLiteTransaction trans, string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //定义一个SQLiteConnection
            SQLiteConnection conn = trans.Connection;
            //创建一个命令
            SQLiteCommand command = new SQLiteCommand(commandText, conn);

            //如果是存储过程，则调用的sql语句是存储过程的名字
            if (isProcedure)
            {
                command.CommandType = CommandType.StoredProcedure;
            }
            //不是存储过程
            else
            {
                command.CommandType = CommandType.Text;
            }

            //清空原有的sql参数
            command.Parameters.Clear();

            //添加参数
            foreach (SQLiteParameter SQLitePara in paras)
            {
                command.Parameters.Add(SQLitePara);
            }

            //不为空时启动事务
            if (trans != null)
            {
                // With the transaction bound, the reader sees changes made earlier in the same
                // transaction before they are committed.
                command.Transaction = trans;
            }

            //打开数据库并执行
            try
            {
                // A transaction's connection is normally already open. Open is skipped in that
                // case because calling it again would throw.
                if (conn.State != ConnectionState.Open)//如果连接是关闭的，则打开
                {
                    conn.Open();
                }
                // The transaction's connection stays open when the reader is closed, so the caller
                // can still commit or roll back on it.
                return command.ExecuteReader();
            }
            catch
            {
                //事务为空时关闭连接
                if (trans == null)
                {
                    conn.Close();//关闭数据库
                }
                // The exception is rethrown after the optional close, so the caller sees the
                // original failure.
                throw;
            }
        }

        /// <summary>
        /// 执行查询，返回DataReader，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回SQLiteDataReader对象</returns>
        public SQLiteDataReader ExecuteDataReader(SQLiteTransaction trans, string commandText, params SQLiteParameter[] paras)
        {
            // Text-command shortcut for the transactional reader overload above.
            return ExecuteDataReader(trans, commandText, false, paras);
        }

        #endregion

        #endregion

        #region 获取一个DataSet 方法
        #region 执行查询，返回DataSet，可以是sql语句，也可以是存储过程

        /// <summary>
        /// 执行查询，返回DataSet，可以是sql语句，也可以是存储过程，用于有参查询
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回DataSet对象</returns>

        public DataSet ExecuteDataSet(string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //创建一个连接
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString))
            {
                //创建一个命令
                SQLiteCommand command = new SQLiteCommand(commandText, conn);

                //如果是存储过程，则调用的sql语句是存储过程的名字
                if (isProcedure)
                {
                    command.CommandType = CommandType.StoredProcedure;
                }
                //不是存储过程
                else
                {
                    command.CommandType = CommandType.Text;
                }

                //添加参数
                foreach (SQLiteParameter SQLitePara in paras)
                {
                    command.Parameters.Add(SQLitePara);
                }

                //打开数据库并执行
                try
                {
                    // The connection is opened before Fill so that the finally block has something
                    // to close. Fill leaves a connection that was already open still open.
                    conn.Open();
                    // The adapter uses the prepared command, including its parameters, as its
                    // select command.
                    SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                    DataSet ds = new DataSet();
                    // Fill reads every result set into its own DataTable in ds. A query that
                    // returns no rows still produces a table, just with zero rows.
                    adapter.Fill(ds);
                    return ds;
                }
                finally
                {
                    // The close runs whether Fill succeeded or threw. The returned DataSet holds
                    // its own copy of the rows and needs no connection.
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 执行查询，返回DataSet，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回DataSet对象</returns>
        public DataSet ExecuteDataSet(string commandText, params SQLiteParameter[] paras)
        {
            // Text-only shortcut that passes isProcedure as false.
            return ExecuteDataSet(commandText, false, paras);
        }
        #endregion

        #region 执行查询，返回DataSet，可以是sql语句，也可以是存储过程(含事物部分)

        /// <summary>
        /// 执行查询，返回DataSet，可以是sql语句，也可以是存储过程，用于有参查询
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="isProcedure">是存储过程么</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回DataSet对象</returns>
        public DataSet ExecuteDataSet(SQLiteTransaction trans, string commandText, bool isProcedure, params SQLiteParameter[] paras)
        {
            //定义一个SQLiteConnection
            SQLiteConnection conn = trans.Connection;
            //创建一个命令
            SQLiteCommand command = new SQLiteCommand(commandText, conn);

            //如果是存储过程，则调用的sql语句是存储过程的名字
            if (isProcedure)
            {
                command.CommandType = CommandType.StoredProcedure;
            }
            //不是存储过程
            else
            {
                command.CommandType = CommandType.Text;
            }

            //清空原有的sql参数
            command.Parameters.Clear();

            //添加参数
            foreach (SQLiteParameter SQLitePara in paras)
            {
                command.Parameters.Add(SQLitePara);
            }

            //不为空时启动事务
            if (trans != null)
            {
                command.Transaction = trans;
            }

            //打开数据库并执行
            try
            {
                if (conn.State != ConnectionState.Open)//如果连接是关闭的，则打开
                {
                    conn.Open();
                }

                // The adapter runs the command inside the caller's transaction, so the rows it
                // reads include uncommitted changes made earlier on that same transaction.
                SQLiteDataAdapter adapter = new SQLiteDataAdapter(command);
                DataSet ds = new DataSet();
                adapter.Fill(ds);
                // The DataSet is completely filled before it is returned, so it stays usable after
                // the caller commits or rolls back.
                return ds;
            }
            finally
            {
                //事务为空时关闭连接
                if (trans == null)
                {
                    conn.Close();//关闭数据库
                }
            }
        }

        /// <summary>
        /// 执行查询，返回DataSet，可以是sql语句，也可以是存储过程
        /// </summary>
        /// <param name="commandText">要执行的sql语句或存储过程名</param>
        /// <param name="paras">SQLiteParameter参数数组</param>
        /// <returns>返回DataSet对象</returns>
        public DataSet ExecuteDataSet(SQLiteTransaction trans, string commandText, params SQLiteParameter[] paras)
        {
            // Text-command shortcut for the transactional DataSet overload above.
            return ExecuteDataSet(trans, commandText, false, paras);
        }
        #endregion
        #endregion
    }
    #endregion
}
