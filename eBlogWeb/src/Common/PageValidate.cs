/*
 * Helpers for admin pages: a login check against a signed cookie, a raw form-field reader, and two
 * string format tests.
 */
using System;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.UI;
using eBlog.Common.Security;

namespace eBlog.Common
{
    #region PageValidate
    /// <summary>
    /// 页面验证
    /// </summary>
    public class PageValidate
    {
        /// <summary>
        /// 检测后台管理员是否已经登录,未登录转到登录页
        /// </summary>
        public static void CheckAdminLogin(Page page)
        {
            HttpCookie cookie = page.Request.Cookies["eBlogAdmin"];
            // The login counts only when the cookie's key value equals the MD5 of its name value
            // joined with the site key, as MD5.FormatCookie computes it.
            if (cookie == null || cookie.Values["key"] != MD5.FormatCookie(cookie.Values["name"]))
            {
                // Response.Redirect ends the request here, so page code after this check does not
                // run for a visitor who fails it.
                page.Response.Redirect("~/Admin/Login.aspx");
            }
        }
        /// <summary>
        /// 取表单值
        /// </summary>
        public static string Form(string name)
        {
            return HttpContext.Current.Request.Form[name];
        }
        /// <summary>
        /// 是否整数
        /// </summary>
        public static bool IsNumber(string str)
        {
            // Accepts an optional leading minus and one or more digits, e.g. "-12" but not "1.5"
            // or ""; the int range is not checked.
            return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, @"^-?\d+$");
        }
        /// <summary>
        /// 是否时间格式
        /// </summary>
        public static bool IsDateTime(string str)
        {
            DateTime value;
            return DateTime.TryParse(str, out value);
        }
    }
    #endregion
}
