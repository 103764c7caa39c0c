/*
 * Reads site-wide values from the appSettings section of the web configuration on every access; a
 * missing key yields null.
 */
using System.Configuration;

namespace eBlog.Common.Files
{
    #region ConfigHelper
    /// <summary>
    /// 站点配置(web.config的appSettings)
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 站点安全码
        /// </summary>
        public static string SiteKey
        {
            // Joined with a name in MD5.FormatCookie to build the admin cookie check value.
            get { return ConfigurationManager.AppSettings["SiteKey"]; }
        }
        /// <summary>
        /// 站点地址
        /// </summary>
        public static string SiteUrl
        {
            get { return ConfigurationManager.AppSettings["SiteUrl"]; }
        }
    }
    #endregion
}
