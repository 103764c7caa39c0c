/*
 * Admin home page. Its only behaviour is the admin login check on each load; the AdminName literal
 * is not set here.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using eBlog.Core;
using eBlog.Common;
using eBlog.Service;

namespace eBlog.Web.Admin
{
    /// <summary>
    /// 后台管理首页
    /// </summary>
    public class Index : PageBase
    {
        protected Literal AdminName;

        protected void Page_Load(object sender, EventArgs e)
        {
            PageValidate.CheckAdminLogin(this);
        }      
    }
}
