/*
 * Supplies the shared base of a database provider. It holds the connection names and configs taken
 * from a DBScriptConfig, a QueryBase builder and a parameter list, and fluent methods fill these
 * before an execute call. Model methods read the public properties declared on a DBModel subclass
 * and their DbColumnAttribute to build insert and update SQL, or to map reader rows and DataRows
 * back into models. The execute and reader methods here return null, 0 or nothing, and GetDBConfig
 * picks a connection per QueryType for the code that overrides them. State builds up on the
 * instance across chained calls, and ReSet, run by Commit, sets the builder to null, so a new
 * builder must be assigned before the next chain.
 */
using DBScript.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;

namespace DBScript
{

    /// <summary>
    /// Every public member is virtual or plain state, so one instance holds one query's table,
    /// where text, columns and parameters at a time and is not meant to serve two chains at once.
    /// </summary>
    public class ProviderBase : IDBBase
    {

        #region 属性对象

        /// <summary>
        /// 链接名列表
        /// </summary>
        private List<string> _connNames;
        /// <summary>
        /// 连接字符名
        /// </summary>
        public List<string> connNames
        {
            // Order matters: GetConnName uses index 0 when not distributed and as the write
            // connection under read/write splitting. Init fills it in the key order of DBConfigs.
            get { return _connNames; }
            set { _connNames = value; }
        }
        /// <summary>
        /// 数据库列表
        /// </summary>
        private Dictionary<string, DBConfigNode> _dbConfigs;
        /// <summary>
        /// 数据库列表
        /// </summary>
        public Dictionary<string, DBConfigNode> DBConfigs
        {
            // Keyed by connection name; GetDBConfig looks up the name that GetConnName returns, so
            // each entry of connNames must be a key here.
            get { return _dbConfigs; }
            set { _dbConfigs = value; }
        }
        /// <summary>
        /// 分布式
        /// </summary>
        private bool _Distributed = false;
        /// <summary>
        /// 分布式
        /// </summary>
        public bool Distributed
        {
            // When false, GetConnName always returns the first name whatever the QueryType.
            get { return _Distributed; }
            set { _Distributed = value; }
        }
        /// <summary>
        /// 读写分离
        /// </summary>
        private bool _RWSeparate = true;
        /// <summary>
        /// 读写分离
        /// </summary>
        public bool RWSeparate
        {
            // Defaults to true; only read by GetConnName, and only when Distributed is true.
            get { return _RWSeparate; }
            set { _RWSeparate = value; }
        }
        /// <summary>
        /// 是否切换
        /// </summary>
        private bool _IsSwitch = false;
        /// <summary>
        /// 是否切换
        /// </summary>
        public bool IsSwitch
        {
            // SwitchConnect sets it together with CurConnName and SwitchEnd clears it; SwitchEnd
            // leaves CurConnName as it was.
            get { return _IsSwitch; }
            set { _IsSwitch = value; }
        }

        /// <summary>
        /// 是否开始事务
        /// </summary>
        private bool _isBeginTran;
        /// <summary>
        /// 是否开始事务
        /// </summary>
        public bool IsBeginTran
        {
            // Set by BeginTransaction and cleared in the finally block of Commit.
            get { return _isBeginTran; }
            set { _isBeginTran = value; }
        }
        /// <summary>
        /// 查询字符串
        /// </summary>
        private string _QueryStr = "";
        /// <summary>
        /// 查询字符串
        /// </summary>
        public string QueryStr
        {
            // ReSet sets it back to the empty string.
            get { return _QueryStr; }
            set { _QueryStr = value; }
        }
        /// <summary>
        /// SQL查询构造
        /// </summary>
        private QueryBase _QueryBuilder;
        /// <summary>
        /// SQL查询构造
        /// </summary>
        public QueryBase QueryBuilder
        {
            // Init creates an MsSQLQuery, but ReSet sets this to null; every fluent method writes
            // to the builder, so each throws NullReferenceException until SetQuery or this setter
            // supplies a new one.
            get { return _QueryBuilder; }
            set { _QueryBuilder = value; }
        }
        /// <summary>
        /// 自定义参数
        /// </summary>
        private List<DBParam> _Params;
        /// <summary>
        /// 自定义参数
        /// </summary>
        public List<DBParam> Params
        {
            // Parameters accumulate across calls: the Set* methods only append, and only ReSet,
            // Init or this setter start a fresh list.
            get { return _Params; }
            set { _Params = value; }
        }
        /// <summary>
        /// 开始时间
        /// </summary>
        private DateTime _BeginTime;
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginTime
        {
            // RunTime measures elapsed time from this value; nothing in this class assigns it.
            get { return _BeginTime; }
            set { _BeginTime = value; }
        }


        /// <summary>
        /// 当前连接
        /// </summary>
        private string _curConnName = "";
        /// <summary>
        /// 当前连接
        /// </summary>
        public string CurConnName
        {
            // Overwritten on each GetConnName call, so a name set by SwitchConnect lasts only
            // until the next connection choice.
            get { return _curConnName; }
            set { _curConnName = value; }
        }

        /// <summary>
        /// 是否进行调试
        /// </summary>
        private bool _isDebug;
        /// <summary>
        /// 是否进行调试
        /// </summary>
        public bool IsDebug
        {
            // SqlDebug writes a log entry only while this is true.
            get { return _isDebug; }
            set { _isDebug = value; }
        }

        /// <summary>
        /// 调试信息路径
        /// </summary>
        private string _debugFilePath = "/log";
        /// <summary>
        /// 调试信息路径
        /// </summary>
        public string DebugFilePath
        {
            // Directory prefix of the daily SQL log file; defaults to "/log".
            get { return _debugFilePath; }
            set { _debugFilePath = value; }
        }

        /// <summary>
        /// 最后插入的主键
        /// </summary>
        private string _LastInsert_ID_SQL = "";
        /// <summary>
        /// 最后插入的主键
        /// </summary>
        public string LastInsert_ID_SQL
        {
            // A format string whose {0} receives the table name; Add appends it after the insert
            // statement so the same batch returns the new key. With the empty default nothing is
            // appended.
            get { return _LastInsert_ID_SQL; }
            set { _LastInsert_ID_SQL = value; }
        }

        /// <summary>
        /// 需要执行事务的队列
        /// </summary>
        private List<TransactionItem> _tranList = new List<TransactionItem>();
        /// <summary>
        /// 需要执行事务的队列
        /// </summary>
        public List<TransactionItem> TranList
        {
            // Commit hands this list to ExecuteSqlTran and then replaces it with a new empty list.
            get { return _tranList; }
            set { _tranList = value; }
        }
        #endregion
        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ProviderBase()
        {
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dsConfig"></param>
        public ProviderBase(DBScriptConfig dsConfig)
        {
            // Turns on distributed mode only when more than one database is configured; read/write
            // splitting is always on with this constructor.
            bool distributed = false;
            if (dsConfig.DbConfigs.Count > 1)
            {
                distributed = true;
            }
            // With a single config, distributed stays false and GetConnName keeps returning that
            // config's name.
            Init(dsConfig, distributed, true);
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dsConfig"></param>
        /// <param name="distributed"></param>
        /// <param name="rw_separate"></param>
        public ProviderBase(DBScriptConfig dsConfig, bool distributed, bool rw_separate)
        {
            // Lets the caller set both flags directly, e.g. distributed with reads and writes on
            // every connection.
            Init(dsConfig, distributed, rw_separate);
        }
        /// <summary>
        /// 数据库配置文件初始化
        /// </summary>
        /// <param name="dsConfig"></param>
        private void Init(DBScriptConfig dsConfig, bool distributed, bool rw_separate)
        {
            // Keeps the config's own dictionary rather than a copy, so later changes through
            // either reference are seen by both.
            _dbConfigs = dsConfig.DbConfigs;
            _connNames = new List<string>();
            foreach (string key in this.DBConfigs.Keys)
            {
                // connNames mirrors the dictionary keys at this moment; configs added later are
                // not picked up here.
                _connNames.Add(key);
            }
            _Distributed = distributed;
            _RWSeparate = rw_separate;
            _isDebug = dsConfig.IsDebug;
            _debugFilePath = dsConfig.DebugFilePath;
            //构造查询对象
            QueryBuilder = new MsSQLQuery();
            // Starts each provider with an empty parameter list so Set* calls can append to it.
            Params = new List<DBParam>();
        }
        /// <summary>
        /// 数据库连接初始化
        /// </summary>
        /// <returns></returns>
        public string GetConnName(QueryType qty)
        {
            //不启用分布式，则用默认连接 
            if (!Distributed)
            {
                // Needs at least one name; an empty list throws ArgumentOutOfRangeException, and
                // after the parameterless constructor connNames is null unless assigned.
                CurConnName = connNames[0];
                return connNames[0];
            }

            // Random.Next excludes its upper bound. With read/write splitting a read picks from
            // index 1 to Count-1, so index 0 serves as the write connection. For example, with
            // three connections a read goes to index 1 or 2; with only one, reads use it too. Any
            // query type other than Read keeps idx at 0. Each call seeds its own Random from a new
            // Guid, so calls in quick succession do not repeat one choice.
            Random rd = new Random(Guid.NewGuid().GetHashCode());
            int idx = 0;
            if (RWSeparate && qty == QueryType.Read && connNames.Count > 1) //启用分布式
            {
                //读写分离时
                idx = rd.Next(1, connNames.Count);
            }
            else if (!RWSeparate && qty == QueryType.Read) //启用分布式
            {
                //读写不分离时
                idx = rd.Next(0, connNames.Count);
            }
            // Records the choice so the connection used by the last query can be read from
            // CurConnName.
            CurConnName = connNames[idx];
            return connNames[idx];
        }
        /// <summary>
        /// 获取数据库连接
        /// </summary>
        /// <returns></returns>
        public DBConfigNode GetDBConfig(QueryType qty)
        {
            // Choosing the name also updates CurConnName; a name missing from DBConfigs makes the
            // indexer throw KeyNotFoundException.
            string connName = GetConnName(qty);
            return DBConfigs[connName];
        }
        /// <summary>
        /// 连接切换
        /// </summary>
        /// <param name="CName"></param>
        /// <returns></returns>
        public virtual bool SwitchConnect(string CName)
        {
            // Only records the name: it does not check that CName is a key of DBConfigs and always
            // returns true.
            CurConnName = CName;
            IsSwitch = true;
            return true;
        }
        /// <summary>
        /// 切换结束
        /// </summary>
        /// <returns></returns>
        public bool SwitchEnd()
        {
            // Always returns true and does not restore an earlier connection name.
            IsSwitch = false;
            return true;
        }
        /// <summary>
        /// 添加数据model
        /// </summary>
        /// <param name="model"></param>
        /// <returns>主键</returns>
        public virtual int Add<T>(T model) where T : DBModel, new()
        {
            // A fresh instance supplies TableName and PrimaryKey, so both come from the type's
            // defaults and not from the model passed in.
            T m = new T();
            StringBuilder sb = new StringBuilder();
            StringBuilder sb_values = new StringBuilder();
            sb.Append(string.Format("insert into {0} (", m.TableName));
            PropertyInfo[] pis = GetPropertyInfos<T>();
            List<DBParam> listParams = new List<DBParam>();
            for (int i = 0; i < pis.Length; i++)
            {
                DbColumnAttribute ca = GetDBColumn(pis[i]);
                // Skips excluded properties (GetDBColumn returns null), the primary key column and
                // columns marked IsDbGenerate.
                if (ca != null && m.PrimaryKey != ca.Name && !ca.IsDbGenerate)
                {
                    sb.Append(ca.Name + ",");
                    sb_values.Append("@" + ca.Name + ",");
                    // The parameter name is the bare column name; only the placeholder in the SQL
                    // carries the @ prefix.
                    listParams.Add(new DBParam() { ParameterName = ca.Name, DbType = TypeConvert.GetDbType(pis[i].PropertyType), Value = pis[i].GetValue(model, null) });
                }
            }
            // Turns the trailing comma into the closing parenthesis, e.g. columns Name and Age
            // give "insert into T (Name,Age)" and "@Name,@Age)". If no column qualifies, sb_values
            // is empty and its Replace with start -1 throws ArgumentOutOfRangeException.
            sb = sb.Replace(",", ")", sb.Length - 1, 1);
            sb_values = sb_values.Replace(",", ")", sb_values.Length - 1, 1);
            sb.Append(" values (");
            sb.Append(sb_values + ";");
            // Example: with a format such as "select ...{0}..." the table name is filled in, so
            // the insert and the key query run as one scalar batch.
            sb.Append(string.Format(LastInsert_ID_SQL, m.TableName));
            // SetListParams appends, so any parameters already in Params are sent too.
            // QueryType.Create is not Read, so in distributed mode GetConnName uses index 0.
            object obj = this.From<T>().SetSQL(sb.ToString()).SetListParams(listParams).ExecuteScalar(QueryType.Create);
            return TypeConvert.ToInt32(obj);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int Delete<T>(int id) where T : DBModel, new()
        {
            T m = new T();
            // Sets only the table; the key value goes into the where text directly, e.g. key Id
            // and id 5 give "Id=5", and no parameter is added.
            this.QueryBuilder.Table = m.TableName;
            // Replaces any where text set earlier on the builder.
            return this.Where(string.Format("{0}={1}", m.PrimaryKey, id)).Delete();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public int Delete<T>(long id) where T : DBModel, new()
        {
            T m = new T();
            this.QueryBuilder.Table = m.TableName;
            // Same as the int overload, e.g. id 9000000000 gives "Id=9000000000".
            return this.Where(string.Format("{0}={1}", m.PrimaryKey, id)).Delete();
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public virtual int Delete()
        {
            // Deletes whatever the builder's table and where text describe; QueryType.Delete
            // counts as a write in GetConnName.
            return this.SetSQL(QueryBuilder.ExportDelete()).ExecuteNonQuery(QueryType.Delete);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        public int Delete<T>() where T : DBModel, new()
        {
            T m = new T();
            // Keeps a table set earlier by From and fills in the model's table only when none is
            // set.
            if (string.IsNullOrEmpty(this.QueryBuilder.Table))
            {
                this.QueryBuilder.Table = m.TableName;
            }

            return this.Delete();
        }
        /// <summary>
        /// 修改数据model
        /// </summary>
        /// <param name="model"></param>
        /// <returns>主键</returns>
        public virtual bool Update<T>(T model) where T : DBModel, new()
        {
            // Table name and key come from a fresh instance of T, not from the model passed in.
            T m = new T();
            StringBuilder sb = new StringBuilder();
            sb.Append("update  " + m.TableName + " set ");
            PropertyInfo[] pis = GetPropertyInfos<T>();
            List<DBParam> listParams = new List<DBParam>();
            for (int i = 0; i < pis.Length; i++)
            {
                DbColumnAttribute ca = GetDBColumn(pis[i]);
                if (ca != null)
                {
                    // Every mapped column, the key included, gets a parameter, but the key is left
                    // out of the set list and used only in the where clause.
                    if (ca.Name != m.PrimaryKey)
                    {
                        sb.Append(ca.Name + "=@" + ca.Name + ",");
                    }
                    // If no mapped property has the key's name, the statement's @key placeholder
                    // has no matching parameter here.
                    listParams.Add(new DBParam() { DbType = TypeConvert.GetDbType(pis[i].PropertyType), ParameterName = ca.Name, Value = pis[i].GetValue(model, null) });
                }
            }
            // Replaces the last comma with a space, e.g. key Id and columns Name and Age give
            // "update  T set Name=@Name,Age=@Age  where Id=@Id".
            sb = sb.Replace(",", " ", sb.Length - 1, 1);
            sb.Append(" where " + m.PrimaryKey + "=@" + m.PrimaryKey);
            // True when at least one row changed; zero rows affected gives false.
            return this.From<T>().SetSQL(sb.ToString()).SetListParams(listParams).ExecuteNonQuery(QueryType.Update) > 0;
        }

        /// <summary>
        /// 更新字段 同set    需要将primaryKey置空
        /// </summary>
        /// <param name="fields">支持set：{0}.rights=rights+@rights</param>
        /// <returns></returns>
        public virtual IDBBase UpdateFields(string fields)
        {
            // Only stores the text; Update() later turns it into a statement through
            // ExportUpdateFields.
            QueryBuilder.UpdateFields = fields;
            return this;
        }
        /// <summary>
        /// 更新字段
        /// </summary>
        /// <returns></returns>
        public virtual bool Update()
        {
            // True when at least one row changed.
            return this.SetSQL(QueryBuilder.ExportUpdateFields()).ExecuteNonQuery(QueryType.Update) > 0;
        }
        /// <summary>
        /// 设置查询的表名和主键
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public virtual IDBBase From<T>() where T : DBModel, new()
        {
            // Sets both table and key, replacing any values from an earlier From call.
            T m = new T();
            QueryBuilder.Table = m.TableName;
            QueryBuilder.PrimaryKey = m.PrimaryKey;
            return this;
        }
        /// <summary>
        /// 设置查询的表
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public virtual IDBBase From(string table)
        {
            // Leaves PrimaryKey as it was, so a key from an earlier From call remains on the
            // builder.
            QueryBuilder.Table = table;
            return this;
        }
        /// <summary>
        /// 设置查询的表
        /// </summary>
        /// <param name="table"></param>
        /// <param name="pkey"></param>
        /// <returns></returns>
        public virtual IDBBase From(string table, string pkey)
        {
            // Needed before Exists(id), which reads the key from the builder.
            QueryBuilder.Table = table;
            QueryBuilder.PrimaryKey = pkey;
            return this;
        }

        #region 设置查询条件
        /// <summary>
        /// 设置SQL语句
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public virtual IDBBase SetSQL(string sql)
        {
            // Delete(), Update(), Exists() and GetModel<T>() pass their own exported SQL here,
            // replacing whatever was set before.
            this.QueryBuilder.Sql = sql;
            return this;
        }
        /// <summary>
        /// 设置SQL构造对象
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public virtual IDBBase SetQuery(QueryBase query)
        {
            // Replaces the whole builder; Params is left as it is.
            this.QueryBuilder = query;
            return this;
        }
        /// <summary>
        /// 设置Where条件
        /// </summary>
        /// <param name="where"></param>
        /// <returns></returns>
        public virtual IDBBase Where(string where)
        {
            // Replaces the previous where text instead of combining with it.
            this.QueryBuilder.Where = where;
            return this;
        }


        /// <summary>
        /// 设置Columns
        /// </summary>
        /// <param name="columns"></param>
        /// <returns></returns>
        public virtual IDBBase Select(string columns)
        {
            // Replaces the column list; MaxInt and GetCount also go through here and overwrite it.
            this.QueryBuilder.Columns = columns;
            return this;
        }
        /// <summary>
        /// 设置排序条件
        /// </summary>
        /// <param name="orderby"></param>
        /// <returns></returns>
        public virtual IDBBase OrderBy(string orderby)
        {
            // Replaces any earlier ordering text.
            this.QueryBuilder.OrderBy = orderby;
            return this;
        }

        /// <summary>
        /// 设置个体条件
        /// </summary>
        /// <returns></returns>
        public virtual IDBBase GroupBy(string groupby)
        {
            // Replaces any earlier grouping text.
            this.QueryBuilder.GroupBy = groupby;
            return this;
        }

        /// <summary>
        /// 设置分组查询条件
        /// </summary>
        /// <returns></returns>
        public virtual IDBBase Having(string having)
        {
            // Replaces any earlier having text.
            this.QueryBuilder.Having = having;
            return this;
        }
        /// <summary>
        /// 设置分页条件
        /// </summary>
        /// <returns></returns>
        public virtual IDBBase Page(int index, int size)
        {
            // Pages are 1-based: index 3 with size 20 gives first 40 and length 20; index 0 gives
            // first -20.
            int first = (index - 1) * size;
            return this.LimitFirst(first).LimitLengh(size);
        }
        /// <summary>
        /// 设置分页首条数据
        /// </summary>
        /// <param name="first"></param>
        public virtual IDBBase LimitFirst(int first)
        {
            // Zero-based offset of the first row, as computed by Page.
            this.QueryBuilder.LimitFirst = first;
            return this;
        }
        /// <summary>
        /// 设置分页长度
        /// </summary>
        /// <param name="lengh"></param>
        public virtual IDBBase LimitLengh(int lengh)
        {
            // Number of rows per page, as passed to Page.
            this.QueryBuilder.LimitLengh = lengh;
            return this;
        }
        /// <summary>
        /// 设置自定义参数-string
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual IDBBase SetString(string name, string value)
        {
            // Appends without looking for an existing parameter of that name, so setting a name
            // twice yields two entries.
            Params.Add(new DBParam() { DbType = DbType.String, ParameterName = name, Value = value });
            return this;
        }
        /// <summary>
        /// 设置自定义参数-int
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual IDBBase SetInt(string name, int value)
        {
            // Same as SetString but typed DbType.Int32.
            Params.Add(new DBParam() { DbType = DbType.Int32, ParameterName = name, Value = value });
            return this;
        }
        /// <summary>
        /// 设置自定义参数
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public virtual IDBBase SetParam(DBParam pm)
        {
            // The object is added as given, so later changes to pm affect the queued parameter.
            Params.Add(pm);
            return this;
        }
        /// <summary>
        /// 设置自定义参数-list
        /// </summary>
        /// <param name="listPm"></param>
        /// <returns></returns>
        public virtual IDBBase SetListParams(List<DBParam> listPm)
        {
            // Appends every entry; a null list makes AddRange throw ArgumentNullException.
            Params.AddRange(listPm);
            return this;
        }
        #endregion
        #region 查询
        /// <summary>
        /// 查询最大值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public virtual int MaxInt(string key)
        {
            // The key text is placed into the SQL as written and replaces the builder's column
            // list.
            return this.Select(string.Format("max({0})", key)).GetInt();
        }

        /// <summary>
        /// 查询启用-int
        /// </summary>
        /// <returns></returns>
        public virtual int GetCount()
        {
            // Changes the builder's columns to the count, which stays in effect for later calls on
            // the same builder.
            return this.Select("count(*) as ct").GetInt();
        }
        /// <summary>
        /// 查询启用-int
        /// </summary>
        /// <returns></returns>
        public virtual int GetInt()
        {
            // Runs as a read, so in distributed mode it may use any read connection.
            object obj = this.ExecuteScalar(QueryType.Read);
            if (obj != null)
            {
                // Returns 0 only when the scalar is null; other values go through Convert.ToInt32,
                // which throws for values it cannot convert.
                return Convert.ToInt32(obj);
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// 查询启用-string
        /// </summary>
        /// <returns></returns>
        public virtual string GetString()
        {
            // Null becomes the empty string, so a missing value and an empty text look the same to
            // the caller.
            object obj = this.ExecuteScalar(QueryType.Read);
            if (obj != null)
            {
                // A value of another type, such as a number, is returned as its text.
                return obj.ToString();
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// 查询启用-data
        /// </summary>
        /// <returns></returns>
        public virtual List<object[]> GetListObjects()
        {
            // Stays null when there are no rows, so an empty result gives null rather than an
            // empty list.
            List<object[]> listModel = null;
            // Needs a reader from GetReader; with the base version's null, dr.Read() throws
            // NullReferenceException.
            using (IDataReader dr = this.GetReader())
            {
                while (dr.Read())
                {
                    if (listModel == null)
                    {
                        listModel = new List<object[]>();
                    }
                    List<object> row = new List<object>();
                    for (int i = 0; i < dr.FieldCount; i++)
                    {
                        // Values are kept as the reader returns them, DBNull included, in column
                        // order.
                        row.Add(dr.GetValue(i));
                    }
                    listModel.Add(row.ToArray());
                }
            }
            return listModel;
        }

        /// <summary>
        /// 是否存在-主键
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool Exists(int id)
        {
            // Reads the key from the builder, so From<T>() or From(table, pkey) must set it first;
            // key Id gives "Id=@Id" with an Int32 parameter named Id.
            return this.Where(string.Format("{0}=@{0}", this.QueryBuilder.PrimaryKey)).SetInt(this.QueryBuilder.PrimaryKey, id).Exists();
        }

        /// <summary>
        /// 是否存在-主键
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual bool Exists(long id)
        {
            // Same as the int overload but with an Int64 parameter.
            return this.Where(string.Format("{0}=@{0}", this.QueryBuilder.PrimaryKey)).SetParam(new DBParam
            {
                ParameterName = this.QueryBuilder.PrimaryKey,
                DbType = DbType.Int64,
                Value = id
            }).Exists();
        }
        /// <summary>
        /// 是否存在
        /// </summary>
        /// <returns></returns>
        public virtual bool Exists()
        {
            // Replaces any SQL set earlier with the builder's exists query and reads the scalar as
            // an integer.
            object obj = this.SetSQL(QueryBuilder.ExportExists()).ExecuteScalar(QueryType.Read);
            int cmdresult;
            // Null and DBNull both count as not found.
            if ((object.Equals(obj, null)) || (object.Equals(obj, DBNull.Value)))
            {
                cmdresult = 0;
            }
            else
            {
                // int.Parse throws FormatException for non-integer text and OverflowException
                // beyond Int32, e.g. "1" gives true and "0" false.
                cmdresult = int.Parse(obj.ToString());
            }
            if (cmdresult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// 获取数据Model-主键
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual T GetModel<T>(int id) where T : DBModel, new()
        {
            T m = new T();
            // Uses the key of T, not the builder's; the table is filled in by GetModel<T>() only
            // if the builder has none.
            return this.Where(string.Format("{0}=@{0}", m.PrimaryKey)).SetInt(m.PrimaryKey, id).GetModel<T>();
        }
        /// <summary>
        /// 获取数据Model-主键
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual T GetModel<T>(long id) where T : DBModel, new()
        {
            T m = new T();
            // Same as the int overload but with an Int64 parameter.
            return this.Where(string.Format("{0}=@{0}", m.PrimaryKey)).SetParam(new DBParam()
            {
                ParameterName = m.PrimaryKey,
                DbType = DbType.Int64,
                Value = id
            }).GetModel<T>();
        }
        /// <summary>
        /// 获取数据Model
        /// </summary>
        /// <returns></returns>
        public virtual T GetModel<T>() where T : DBModel, new()
        {
            T m = new T();
            // A table set earlier by From is kept; only an empty one is filled from T.
            if (string.IsNullOrEmpty(QueryBuilder.Table))
            {
                QueryBuilder.Table = m.TableName;
            }

            using (IDataReader dr = this.SetSQL(QueryBuilder.ExportModel()).GetReader())
            {
                if (dr == null)
                {
                    // Without a reader, the result is a new empty instance, not null.
                    return m;
                }

                // Only the first row is mapped; further rows are ignored.
                if (dr.Read())
                    return this.GetModel<T>(dr);

                // No row gives null, since T is a class.
                return default(T);
            }
        }
        /// <summary>
        /// 获取Model
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public virtual T GetModel<T>(IDataReader dr) where T : DBModel, new()
        {
            T t = new T();
            PropertyInfo[] pis = GetPropertyInfos<T>();
            foreach (PropertyInfo p in pis)
            {
                DbColumnAttribute dbca = GetDBColumn(p);
                if (dbca != null)
                {
                    int idx;
                    // Properties whose column is missing from the result set are skipped, so a
                    // partial Select fills only the selected columns.
                    try { idx = dr.GetOrdinal(dbca.Name); } catch (IndexOutOfRangeException) { continue; }
                    // NULL values, and any error from IsDBNull, leave the property at its default.
                    try { if (dr.IsDBNull(idx)) { continue; } } catch { continue; }
                    // ConvertValue returns the value unchanged here; SetValue throws
                    // ArgumentException when the types do not fit, e.g. an Int64 value into an int
                    // property.
                    p.SetValue(t, this.ConvertValue(dr.GetValue(idx)), null);
                }
            }
            return t;
        }
        /// <summary>
        /// 获取Model
        /// </summary>
        /// <param name="dataRow"></param>
        /// <returns></returns>
        public virtual T GetModel<T>(DataRow dataRow) where T : DBModel, new()
        {
            PropertyInfo[] pis = this.GetPropertyInfos<T>();
            T t = new T();
            // A null row gives null, although an instance was already created.
            if (dataRow == null)
                return default(T);
            foreach (PropertyInfo pi in pis)
            {
                DbColumnAttribute dbca = this.GetDBColumn(pi);
                if (dbca != null)
                {
                    // Columns missing from the row's table are skipped and the property keeps its
                    // default.
                    if (dataRow.Table.Columns.Contains(dbca.Name))
                    {
                        try
                        {
                            // A nullable property takes its underlying type and an enum its number.
                            // A value that still cannot be converted is ignored, leaving the
                            // property at its default.
                            Type type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                            object value = dataRow[dbca.Name];
                            pi.SetValue(t, type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type), null);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            return t;
        }
        /// <summary>
        /// 查询数据-不分页
        /// </summary>
        /// <returns></returns>
        public virtual List<T> GetList<T>() where T : DBModel, new()
        {
            T t = new T();
            // Table and key are set only when no table is set, so From or an earlier call takes
            // precedence.
            if (string.IsNullOrEmpty(QueryBuilder.Table))
            {
                QueryBuilder.Table = t.TableName;
                QueryBuilder.PrimaryKey = t.PrimaryKey;
            }
            // The reader is disposed inside GetList(IDataReader).
            return this.GetList<T>(this.GetReader());
        }

        /// <summary>
        /// Returns an ArrayList holding the model list at index 0 and the count as an int at index
        /// 1.
        /// </summary>
        public virtual ArrayList GetListAndCount<T>() where T : DBModel, new()
        {
            // Saves references to the builder and parameter list before the list query runs.
            QueryBase query = this.QueryBuilder;
            List<DBParam> list = this.Params;
            List<T> items = this.GetList<T>();
            // Restores the saved builder and appends the saved parameters for the count;
            // SetListParams appends to whatever Params holds now, and GetCount replaces the
            // builder's columns with count(*).
            int count = this.SetQuery(query).SetListParams(list).GetCount();
            ArrayList result = new ArrayList();
            result.Add(items);
            result.Add(count);
            return result;
        }

        /// <summary>
        /// 数据转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        ///<param name="dr"></param>
        ///<returns></returns>
        public virtual List<T> GetList<T>(IDataReader dr) where T : DBModel, new()
        {
            List<T> items = new List<T>();
            // A null reader gives an empty list, unlike GetListObjects.
            if (dr != null)
            {
                try
                {
                    while (dr.Read())
                        items.Add(this.GetModel<T>(dr));
                }
                finally
                {
                    // The reader is disposed here, also when mapping a row fails, so callers must
                    // not reuse it after this method returns.
                    dr.Dispose();
                }
            }
            return items;
        }
        /// <summary>
        /// 数据转换
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual List<T> GetList<T>(DataTable dt) where T : DBModel, new()
        {
            List<T> items = new List<T>();
            // Each row is mapped through GetModel<T>(DataRow); a null table throws
            // NullReferenceException.
            foreach (DataRow item in dt.Rows)
                items.Add(this.GetModel<T>(item));

            return items;
        }

        /// <summary>
        /// 查询启动-IDataReader
        /// </summary>
        /// <returns></returns>
        public virtual IDataReader GetReader()
        {
            // The base version returns null, which GetModel<T>() and GetList<T>(IDataReader) treat
            // as no reader.
            return null;
        }
        /// <summary>
        /// 设置查询的表名和主键
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public virtual IDataReader GetReader<T>() where T : DBModel, new()
        {
            // Same table rule as GetList<T>(): an existing table is kept.
            T m = new T();
            if (string.IsNullOrEmpty(this.QueryBuilder.Table))
            {
                this.QueryBuilder.Table = m.TableName;
                this.QueryBuilder.PrimaryKey = m.PrimaryKey;
            }

            return this.GetReader();
        }
        #endregion
        #region   事务
        /// <summary>
        /// 事务开启
        /// </summary>
        public virtual void BeginTransaction()
        {
            // Only sets the flag; the queue in TranList is run later by Commit.
            this.IsBeginTran = true;
        }
        /// <summary>
        /// 事务提交
        /// </summary>
        public virtual void Commit()
        {
            // Runs all queued items in a single transaction, then clears the queue and resets the
            // builder, also when the transaction fails and its error is passed on.
            try
            {
                // Passes the list as it stands at this moment; the finally block then replaces it.
                ExecuteSqlTran(TranList);
            }
            finally
            {
                this.IsBeginTran = false;
                TranList = new List<TransactionItem>();
                ReSet();
            }
        }
        #endregion
        #region 执行
        /// <summary>
        /// 执行-object
        /// </summary>
        /// <returns></returns>
        public virtual object ExecuteScalar()
        {
            // QueryType.Other is not Read, so in distributed mode GetConnName gives index 0.
            return this.ExecuteScalar(QueryType.Other);
        }
        /// <summary>
        /// 执行-object
        /// </summary>
        /// <returns></returns>
        public virtual object ExecuteScalar(QueryType qty)
        {
            // The base version always returns null, which GetInt turns into 0 and GetString into
            // "".
            return null;
        }
        /// <summary>
        /// 执行-int
        /// </summary>
        /// <returns></returns>
        public virtual int ExecuteNonQuery()
        {
            return this.ExecuteNonQuery(QueryType.Other);
        }
        /// <summary>
        /// 执行-int
        /// </summary>
        /// <returns></returns>
        public virtual int ExecuteNonQuery(QueryType qty)
        {
            // The base version always returns 0, which Update and Update<T> report as false.
            return 0;
        }
        /// <summary>
        /// 事务执行
        /// </summary>
        /// <returns></returns>
        public virtual int ExecuteSqlTran(List<TransactionItem> tranList)
        {
            // The base version runs nothing and returns 0.
            return 0;
        }
        #endregion
        #region   辅助方法
        protected virtual PropertyInfo[] GetPropertyInfos<T>() where T : DBModel, new()
        {
            Type type = typeof(T);
            // One cache entry per type, keyed by the full type name.
            string key = string.Format("Class.PropertyInfos.{0}", type.FullName);
            StaticHashCache cache = new StaticHashCache();
            // Reuses an array only if the cache gives back one stored earlier under this key;
            // otherwise the properties are read again.
            PropertyInfo[] propertyInfos = cache[key] as PropertyInfo[];
            if (propertyInfos == null)
                propertyInfos = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            // Stores the array on every call, whether it was found or just read.
            cache[key] = propertyInfos;
            return propertyInfos;
        }
        /// <summary>
        /// 转换数据
        /// </summary>
        protected virtual object ConvertValue(object obj)
        {
            // Returns the value unchanged; GetModel(IDataReader) calls it for each column value.
            return obj;
        }
        /// <summary>
        /// 重置
        /// </summary>
        protected virtual void ReSet()
        {
            // Leaves no builder, so a new QueryBuilder must be set before the next fluent call.
            this.QueryBuilder = null;
            Params = new List<DBParam>();
            this.QueryStr = "";
        }

        /// <summary>
        /// 获取字段
        /// </summary>
        /// <param name="pi">属性</param>
        /// <returns></returns>
        protected virtual DbColumnAttribute GetDBColumn(PropertyInfo pi)
        {
            // Used when the property has no DbColumnAttribute, so its flags keep their defaults.
            DbColumnAttribute dbColumn = new DbColumnAttribute();
            object[] objs = pi.GetCustomAttributes(typeof(ExcludeAttribute), false);
            // Properties marked Exclude return null and are left out of Add, Update and model
            // mapping.
            if (objs.Length > 0)
                return null;
            objs = pi.GetCustomAttributes(typeof(DbColumnAttribute), false);
            if (objs.Length > 0)
                dbColumn = objs[0] as DbColumnAttribute;
            if (string.IsNullOrEmpty(dbColumn.Name))
                dbColumn.Name = pi.Name;
            return dbColumn;
        }
        /// <summary>
        /// 自定义参数调试
        /// </summary>
        /// <param name="lsParams"></param>
        /// <returns></returns>
        protected string ParamsDebug(List<DBParam> lsParams)
        {
            StringBuilder sb = new StringBuilder();
            foreach (DBParam p in lsParams)
            {
                // One line per parameter in the form "@name=value"; a null value leaves nothing
                // after the equals sign.
                sb.AppendLine(string.Format("@{0}={1}", p.ParameterName, p.Value));
            }
            return sb.ToString();
        }
        protected void SqlDebug(string content)
        {
            if (this.IsDebug)
            {
                // Writes to one file per day under DebugFilePath, named from the two-digit year,
                // month and day.
                LibHelper.WriteLog(DebugFilePath + "/sqllog." + DateTime.Now.ToString("yy-MM-dd") + ".log", content);
            }
        }
        /// <summary>
        /// 运行时间
        /// </summary>
        /// <returns></returns>
        protected double RunTime()
        {
            TimeSpan ts = DateTime.Now.Subtract(BeginTime);
            // Integer division of ticks drops fractions of a millisecond before the double is
            // returned, e.g. 15,000 ticks give 1, not 1.5.
            return ts.Ticks / TimeSpan.TicksPerMillisecond;
        }

        #endregion

    }
}
