/*
 * Turns the query parts held by QueryBase (Columns, Table, Where, OrderBy and the limits) into
 * MySQL statements. The three select exports return a preset Sql as is when one is set; otherwise
 * each export builds its statement from the parts. Every result passes through ExportDeal, which
 * rewrites "@" parameter markers to the "?" style set in the constructor.
 */
using System;
using System.Linq;
using System.Text;

namespace DBScript
{
    #region MySQLQuery
    /// <summary>
    /// Mysql数据库查询生成类
    /// </summary>
    public class MySQLQuery : QueryBase
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MySQLQuery()
        {
            // ExportDeal substitutes this for every "@", so @id becomes ?id.
            this.ParamStyle = "?";
        }

        /// <summary>
        /// 返回Sql语句
        /// </summary>
        /// <returns>sql</returns>
        override public string ExportSql()
        {
            // A preset Sql takes precedence over the Columns, Table and Where parts.
            if (!string.IsNullOrEmpty(Sql))
            {
                return ExportDeal(this.Sql);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select {0} from {1}", Columns, Table);

            if (!string.IsNullOrEmpty(Where))
            {
                sb.AppendFormat(" where {0}", Where);
            }

            return ExportDeal(sb.ToString());
        }

        /// <summary>
        /// 返回Model语句
        /// </summary>
        /// <returns>sql</returns>
        override public string ExportModel()
        {
            if (!string.IsNullOrEmpty(Sql))
            {
                return ExportDeal(this.Sql);
            }

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select {0} from {1}", Columns, Table);

            if (!string.IsNullOrEmpty(Where))
            {
                sb.AppendFormat(" where {0}", Where);
            }

            // Restricts the single-model query to the first row.
            sb.Append(" limit 0,1");

            return ExportDeal(sb.ToString());
        }

        /// <summary>
        /// 返回List语句
        /// </summary>
        /// <returns>sql</returns>
        override public string ExportList()
        {
            if (!string.IsNullOrEmpty(Sql))
            {
                return ExportDeal(this.Sql);
            }

            StringBuilder sb = new StringBuilder();
            // The order by clause is emitted unconditionally, with OrderBy inserted as given.
            string order = string.Format("order by {0}", OrderBy);

            if (string.IsNullOrEmpty(Where))
            {
                // LimitFirst is 1-based while MySQL's offset is 0-based: LimitFirst 11 with
                // LimitLengh 10 gives "limit 10,10", which returns rows 11 to 20.
                sb.Append(string.Format(@"select {0} from {1} {2} limit {3},{4}", Columns, Table, order, LimitFirst - 1, LimitLengh));
            }
            else
            {
                sb.Append(string.Format(@"select {0} from {1} where {2} {3} limit {4},{5}", Columns, Table, Where, order, LimitFirst - 1, LimitLengh));
            }

            return ExportDeal(sb.ToString());
        }

        /// <summary>
        /// 返回更新Sql语句
        /// </summary>
        /// <returns>sql</returns>
        override public string ExportUpdateFields()
        {
            // Update and delete ignore Sql and always build from Table and Where; with an empty
            // Where the statement covers every row of the table.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("update {0} set {1}", Table, UpdateFields);

            if (!string.IsNullOrEmpty(Where))
            {
                sb.AppendFormat(" where {0}", Where);
            }
            return ExportDeal(sb.ToString());
        }

        /// <summary>
        /// 返回删除Sql语句
        /// </summary>
        /// <returns>sql</returns>
        override public string ExportDelete()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("delete from {0}", Table);

            if (!string.IsNullOrEmpty(Where))
            {
                sb.AppendFormat(" where {0}", Where);
            }
            return ExportDeal(sb.ToString());
        }

        /// <summary>
        /// 处理特殊格式
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns>返回特殊数据库语句</returns>
        override public string ExportDeal(string sql)
        {
            // Replaces every "@" in the text, not only parameter prefixes.
            return sql.Replace("@", this.ParamStyle);
        }
    }
    #endregion
}
