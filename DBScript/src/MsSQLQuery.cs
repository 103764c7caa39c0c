/*
 * Builds SQL Server statement text from the query properties inherited from QueryBase. For
 * ExportSql, ExportModel and ExportList, a non-empty Sql is returned as is and no statement is
 * built from Columns, Table and the other parts. Every result goes through ExportDeal, which swaps
 * "@" for ParamStyle. Because ParamStyle is "@" here, parameter placeholders come out unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DBScript.Utils;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Linq;


namespace DBScript
{
    public class MsSQLQuery : QueryBase
    {
        public MsSQLQuery()
        {
            ParamStyle = "@";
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
                return ExportDeal(Sql);
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                // "top 1" limits the single-record query to the first row SQL Server returns.
                builder.AppendFormat("select top 1 {0} from {1}", this.Columns, this.Table);
                if (!string.IsNullOrEmpty(Where))
                {
                    builder.AppendFormat(" where {0}", this.Where);
                }
                return ExportDeal(builder.ToString());
            }
        }

        public override string ExportList()
        {
            if (!string.IsNullOrEmpty(this.Sql))
            {
                return ExportDeal(Sql);
            }
            else
            {
                StringBuilder builder = new StringBuilder();
                // OrderBy is always wrapped, so an empty OrderBy yields "order by " and invalid
                // SQL inside over().
                string orderBy = string.Format("order by {0}", this.OrderBy);
                // Paging numbers rows 1-based with row_number() in a subquery aliased "a". Where,
                // group by and having are applied inside that subquery, before the outer filter on
                // row.
                builder.Append(string.Format("select * from (select {0}, row_number() over({1}) as row from {2}", this.Columns, orderBy, this.Table));
                if (!string.IsNullOrEmpty(Where))
                {
                    builder.Append(string.Format(" where {0}", this.Where));
                }
                if (!string.IsNullOrEmpty(GroupBy))
                {
                    builder.Append(string.Format(" group by {0}", this.GroupBy));
                }
                if (!string.IsNullOrEmpty(Having))
                {
                    builder.Append(string.Format(" having {0}", this.Having));
                }
                // LimitFirst is the 1-based first row and LimitLengh the page size. For example,
                // LimitFirst 11 and LimitLengh 10 give "row between 11 and 20".
                builder.Append(string.Format(") a where row between {0} and {1}", this.LimitFirst, this.LimitFirst + this.LimitLengh - 1));
                return ExportDeal(builder.ToString());
            }
        }

        public override string ExportExists()
        {
            StringBuilder builder = new StringBuilder();
            // Returns a row count rather than a boolean; a result above zero means matching rows
            // exist.
            builder.AppendFormat("select count(1) from {0}", this.Table);
            if (!string.IsNullOrEmpty(Where))
            {
                builder.AppendFormat(" where {0}", this.Where);
            }
            return ExportDeal(builder.ToString());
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
            // T-SQL allows "delete" without "from". With an empty Where the statement removes
            // every row in Table.
            builder.AppendFormat("delete {0}", this.Table);
            if (!string.IsNullOrEmpty(Where))
            {
                builder.AppendFormat(" where {0}", this.Where);
            }
            return ExportDeal(builder.ToString());
        }

        /// <summary>
        /// Replaces every "@" in the text. With "@" as ParamStyle the output equals the input.
        /// </summary>
        public override string ExportDeal(string sql)
        {
            return sql.Replace("@", ParamStyle);
        }
    }
}
