/*
 * Builds an HTML page-navigation string with a summary and one entry per page.
 */
using System.Text;

namespace eBlog.Common
{
    #region Pager
    /// <summary>
    /// 分页导航
    /// </summary>
    public class Pager
    {
        /// <summary>
        /// 分页链接 ?page=N
        /// </summary>
        /// <param name="count">总条数</param>
        /// <param name="size">每页条数</param>
        /// <param name="page">当前页</param>
        public static string PageInfo(int count, int size, int page)
        {
            // Ceiling division: 25 items at 10 per page gives (25+9)/10 = 3 pages; 0 items gives 0
            // pages and only the summary.
            int pages = (count + size - 1) / size;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("共{0}条 {1}/{2}页 ", count, page, pages);
            for (int i = 1; i <= pages; i++)
            {
                // The current page is shown as bold text instead of a link.
                sb.Append(i == page ? string.Format("<b>{0}</b> ", i) : string.Format("<a href=\"?page={0}\">{0}</a> ", i));
            }
            return sb.ToString();
        }
    }
    #endregion
}
