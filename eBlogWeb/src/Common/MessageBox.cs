/*
 * Builds a JavaScript alert for a message and sends it to the browser, either as a registered page
 * startup script or written straight into the response, optionally followed by a redirect.
 */
using System.Web;
using System.Web.UI;

namespace eBlog.Common
{
    #region MessageBox
    /// <summary>
    /// 提示框
    /// </summary>
    public class MessageBox
    {
        /// <summary>
        /// 显示提示框
        /// </summary>
        public static void Show(Page page, string msg)
        {
            // Because the key "message" is fixed, a second call with the same page type and key in
            // one request is ignored by RegisterStartupScript.
            page.ClientScript.RegisterStartupScript(page.GetType(), "message", Alert(msg), true);
        }
        /// <summary>
        /// 显示提示框(直接输出)
        /// </summary>
        public static void Show(string msg)
        {
            HttpContext.Current.Response.Write("<script type=\"text/javascript\">" + Alert(msg) + "</script>");
        }
        /// <summary>
        /// 显示提示框并转到url
        /// </summary>
        public static void ShowAndRedirect(Page page, string msg, string url)
        {
            // The redirect runs only after the user dismisses the alert, since alert blocks the
            // script.
            page.ClientScript.RegisterStartupScript(page.GetType(), "message", Alert(msg) + "location.href='" + url + "';", true);
        }
        /// <summary>
        /// 提示脚本,msg 中的 \n 为换行
        /// </summary>
        private static string Alert(string msg)
        {
            // Single quotes are backslash-escaped so the text stays inside the quoted JavaScript
            // string.
            return "alert('" + msg.Replace("'", "\\'") + "');";
        }
    }
    #endregion
}
