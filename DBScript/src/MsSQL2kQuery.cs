/*
 * Builds paged SELECT text for SQL Server 2000 from the QueryBase fields, skipping earlier rows by
 * excluding the primary keys of the first LimitFirst-1 rows under the same filter and order.
 */
using System.Text;

namespace DBScript
{
    #region MsSQL2kQuery
    /// <summary>
    /// SqlServer2000数据库查询生成类,没有row_number,分页用top ... not in (select top ...)
    /// </summary>
    public class MsSQL2kQuery : MsSQLQuery
    {
        /// <summary>
        /// 返回List语句
        /// </summary>
        /// <returns>sql</returns>
        public override string ExportList()
        {
            if (!string.IsNullOrEmpty(this.Sql))
            {
                // A custom Sql bypasses paging entirely and only goes through ExportDeal.
                return ExportDeal(this.Sql);
            }
            string where = string.IsNullOrEmpty(Where) ? "" : string.Format(" where ({0})", Where);
            StringBuilder sb = new StringBuilder();
            // LimitFirst 从1开始:跳过前 LimitFirst-1 条主键,再取 LimitLengh 条
            sb.AppendFormat("select top {0} {1} from {2}", LimitLengh, Columns, Table);
            sb.Append(string.IsNullOrEmpty(Where) ? " where " : where + " and ");
            // Example with LimitFirst 41, LimitLengh 20, Where x=1, key id: select top 20 * from T
            // where (x=1) and id not in (select top 40 id from T where (x=1) order by id) order by
            // id.
            sb.AppendFormat("{0} not in (select top {1} {0} from {2}{3} order by {4})", PrimaryKey, LimitFirst - 1, Table, where, OrderBy);
            sb.AppendFormat(" order by {0}", OrderBy);
            return ExportDeal(sb.ToString());
        }
    }
    #endregion
}
