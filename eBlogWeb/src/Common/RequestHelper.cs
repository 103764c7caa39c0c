/*
 * Reads query-string values with a missing value turned into an empty string, and can reject
 * values that contain a quote or a semicolon.
 */
using System.Web;

namespace eBlog.Common
{
    #region RequestHelper
    /// <summary>
    /// 请求处理
    /// </summary>
    public class RequestHelper
    {
        /// <summary>
        /// 取QueryString值,没有时为空字符串
        /// </summary>
        public static string QueryString(string name)
        {
            return QueryString(name, false);
        }
        /// <summary>
        /// 取QueryString值
        /// </summary>
        /// <param name="name">名称</param>
        /// <param name="sqlSafeCheck">是否进行SQL安全检查,含 ' 或 ; 时返回空字符串</param>
        public static string QueryString(string name, bool sqlSafeCheck)
        {
            // A missing parameter becomes "", so callers never get null.
            string value = HttpContext.Current.Request.QueryString[name] ?? "";
            // The whole value is discarded, not stripped, e.g. "1;2" comes back as "".
            if (sqlSafeCheck && (value.Contains("'") || value.Contains(";")))
            {
                return "";
            }
            return value;
        }
    }
    #endregion
}
