/*
 * Base page that reads action and id from the query string, carries paging values, and writes a
 * theme template file as the response. Init_Template must run before WriteHTML, because WriteHTML
 * builds the file path from the theme that Init_Template stored from the site settings.
 */
using System.IO;
using System.Web.UI;
using eBlog.Service;

namespace eBlog.Core
{
    #region PageBase
    /// <summary>
    /// 页面基类
    /// </summary>
    public class PageBase : Page
    {
        #region 属性对象
        /// <summary>
        /// 操作:QueryString的action
        /// </summary>
        protected string action
        {
            get { return Request.QueryString["action"]; }
        }
        /// <summary>
        /// 编号:QueryString的id
        /// </summary>
        protected int id
        {
            get
            {
                int value;
                // TryParse leaves value at 0 when id is missing or not an integer, so 0 means no
                // usable id.
                int.TryParse(Request.QueryString["id"], out value);
                return value;
            }
        }

        private int _PageSize = 10;
        /// <summary>
        /// 每页条数
        /// </summary>
        protected int PageSize
        {
            get { return _PageSize; }
            set { _PageSize = value; }
        }
        /// <summary>
        /// 总条数
        /// </summary>
        protected int ListCount { get; set; }
        /// <summary>
        /// 模板文件,相对于当前主题目录,如 /Users/register.html
        /// </summary>
        protected string TemplateUrl { get; set; }
        /// <summary>
        /// 当前主题
        /// </summary>
        private string _TemplateTheme;
        #endregion

        #region 模板
        /// <summary>
        /// 模板初始化:读取当前主题
        /// </summary>
        protected void Init_Template()
        {
            _TemplateTheme = SettingService.GetSetting().Theme;
        }
        /// <summary>
        /// 输出当前主题的模板文件
        /// </summary>
        protected void WriteHTML()
        {
            // Theme and TemplateUrl are joined directly, so TemplateUrl must start with a slash:
            // theme default with /Users/register.html reads ~/themes/default/Users/register.html,
            // from disk on every call.
            Response.Write(File.ReadAllText(Server.MapPath("~/themes/" + _TemplateTheme + TemplateUrl)));
        }
        #endregion
    }
    #endregion
}
