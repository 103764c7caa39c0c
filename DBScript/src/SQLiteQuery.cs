/*
 * Builds SQLite statement text from the same query properties as the SQL Server builder, using "$"
 * as ParamStyle. A non-empty Sql replaces generation in ExportSql, ExportModel and ExportList.
 * Every result passes through ExportDeal, so "@name" placeholders written in Where or UpdateFields
 * come out as "$name".
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.Data.SqlClient;
using System.Text;
using DBScript.Utils;

namespace DBScript
{
    public class SQLiteQuery : QueryBase
    {
        public SQLiteQuery()
        {
            this.ParamStyle = "$";
        }

        public override string ExportSql()
        {
            if (!string.IsNullOrEmpty(this.Sql))
            {
                return ExportDeal(this.Sql);
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("select {0} from {1}", this.Columns, this.Table);
                if (!string.IsNullOrEmpty(Where))
                {
                    builder.AppendFormat(" where {0}", this.Where);
                }
                return ExportDeal(builder.ToString());
            }
        }

        public override string ExportModel()
        {
            if (!string.IsNullOrEmpty(this.Sql))
            {
                return ExportDeal(this.Sql);
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("select {0} from {1}", this.Columns, this.Table);
                if (!string.IsNullOrEmpty(Where))
                {
                    builder.AppendFormat(" where {0}", this.Where);
                }
                // "limit 0,1" means offset 0 and count 1, so only the first row is returned.
                builder.Append(" limit 0,1");
                return ExportDeal(builder.ToString());
            }
        }

        public override string ExportList()
        {
            if (!string.IsNullOrEmpty(this.Sql))
            {
                return ExportDeal(this.Sql);
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                // OrderBy is always emitted, so an empty OrderBy leaves a bare "order by" in the
                // statement.
                string orderBy = string.Format("order by {0}", this.OrderBy);
                if (string.IsNullOrEmpty(this.Where))
                {
                    // SQLite's "limit offset,count" is 0-based, so the 1-based LimitFirst is
                    // reduced by one. For example, LimitFirst 11 and LimitLengh 10 give "limit
                    // 10,10", the same rows 11 to 20 as the SQL Server paging. Only Where and
                    // OrderBy are included here.
                    builder.Append(string.Format("select {0} from {1} {2} limit {3},{4}", this.Columns, this.Table, orderBy, this.LimitFirst - 1, this.LimitLengh));
                }
                else
                {
                    builder.Append(string.Format("select {0} from {1} where {2} {3} limit {4},{5}", this.Columns, this.Table, this.Where, orderBy, this.LimitFirst - 1, this.LimitLengh));
                }
                return ExportDeal(builder.ToString());
            }
        }

        public override string ExportUpdateFields()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("update {0} set {1}", this.Table, this.UpdateFields);
            if (!string.IsNullOrEmpty(Where))
            {
                builder.AppendFormat(" where {0}", this.Where);
            }
            return ExportDeal(builder.ToString());
        }

        public override string ExportDelete()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("delete from {0}", this.Table);
            if (!string.IsNullOrEmpty(Where))
            {
                builder.AppendFormat(" where {0}", this.Where);
            }
            return ExportDeal(builder.ToString());
        }

        /// <summary>
        /// Turns every "@" into "$", including any "@" inside literal text in the statement.
        /// </summary>
        public override string ExportDeal(string sql)
        {
            return sql.Replace("@", ParamStyle);
        }
    }
}
