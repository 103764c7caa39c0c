/*
 * Holds the parts of one query: table, key, columns, filter, order, grouping, paging window,
 * update fields and parameter prefix. A database-specific subclass turns these parts into SQL text
 * through the abstract Export methods. ExportExists and the shown subclass pass their finished
 * text through ExportDeal.
 */
using System.Text;

namespace DBScript
{
    #region QueryBase
    /// <summary>
    /// 查询生成基类,各数据库的查询生成类由此继承
    /// </summary>
    public abstract class QueryBase
    {
        #region 属性对象
        /// <summary>
        /// 表名
        /// </summary>
        public string Table { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string PrimaryKey { get; set; }
        /// <summary>
        /// 自定义SQL语句,设置后优先于其他条件
        /// </summary>
        public string Sql { get; set; }

        /// <summary>
        /// Defaults to all columns when Select was never called.
        /// </summary>
        private string _Columns = "*";
        /// <summary>
        /// 查询字段,默认*
        /// </summary>
        public string Columns
        {
            get { return _Columns; }
            set { _Columns = value; }
        }
        /// <summary>
        /// Where条件
        /// </summary>
        public string Where { get; set; }

        private string _OrderBy;
        /// <summary>
        /// 排序条件,未设置时按主键排序
        /// </summary>
        public string OrderBy
        {
            // Falls back to PrimaryKey so paged SQL has an order; if neither is set, the getter
            // returns PrimaryKey as it is, which may be null.
            get { return string.IsNullOrEmpty(_OrderBy) ? PrimaryKey : _OrderBy; }
            set { _OrderBy = value; }
        }
        /// <summary>
        /// 分组条件
        /// </summary>
        public string GroupBy { get; set; }
        /// <summary>
        /// 分组查询条件
        /// </summary>
        public string Having { get; set; }

        /// <summary>
        /// 1-based: 1 means start at the first row, and MsSQL2kQuery skips LimitFirst-1 rows.
        /// </summary>
        private int _LimitFirst = 1;
        /// <summary>
        /// 分页首条数据,从1开始
        /// </summary>
        public int LimitFirst
        {
            get { return _LimitFirst; }
            set { _LimitFirst = value; }
        }

        /// <summary>
        /// int.MaxValue / 2 is 1073741823, large enough to act as no limit while LimitFirst plus
        /// LimitLengh still fits in an int for any LimitFirst up to 1073741824.
        /// </summary>
        private int _LimitLengh = int.MaxValue / 2;
        /// <summary>
        /// 分页长度,未分页时足够大,返回全部数据
        /// </summary>
        public int LimitLengh
        {
            get { return _LimitLengh; }
            set { _LimitLengh = value; }
        }
        /// <summary>
        /// 更新字段
        /// </summary>
        public string UpdateFields { get; set; }

        /// <summary>
        /// Default prefix placed before parameter names.
        /// </summary>
        private string _ParamStyle = "@";
        /// <summary>
        /// 参数前缀
        /// </summary>
        public string ParamStyle
        {
            get { return _ParamStyle; }
            set { _ParamStyle = value; }
        }
        #endregion

        #region 生成语句
        /// <summary>
        /// 返回Sql语句
        /// </summary>
        public abstract string ExportSql();
        /// <summary>
        /// 返回Model语句
        /// </summary>
        public abstract string ExportModel();
        /// <summary>
        /// 返回List语句
        /// </summary>
        public abstract string ExportList();
        /// <summary>
        /// 返回更新Sql语句
        /// </summary>
        public abstract string ExportUpdateFields();
        /// <summary>
        /// 返回删除Sql语句
        /// </summary>
        public abstract string ExportDelete();
        /// <summary>
        /// 处理特殊格式
        /// </summary>
        public abstract string ExportDeal(string sql);
        /// <summary>
        /// 返回是否存在Sql语句
        /// </summary>
        public virtual string ExportExists()
        {
            // Returns a count rather than rows, so a match gives a value of 1 or more and no match
            // gives 0.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select count(1) from {0}", Table);
            if (!string.IsNullOrEmpty(Where))
            {
                // Where is inserted as given, without the parentheses MsSQL2kQuery wraps around
                // it.
                sb.AppendFormat(" where {0}", Where);
            }
            return ExportDeal(sb.ToString());
        }
        #endregion
    }
    #endregion
}
