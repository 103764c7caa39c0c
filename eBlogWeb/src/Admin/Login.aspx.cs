/*
 * Handles admin sign-in and sign-out through the eBlogAdmin cookie. On a first request with action
 * "quit", it drops the cached role entry for the cookie's login name and expires the cookie. On
 * the login button, it checks that username, password and safe code are filled. It then compares
 * the safe code with ConfigHelper.SiteKey and looks up the Admin row by login name and MD5
 * password. On a match it records the login, writes a 30-minute cookie and redirects to
 * index.aspx.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DBScript;
using eBlog.Entity;
using eBlog.Cache;
using eBlog.Common;
using eBlog.Common.Files;
using eBlog.Common.Security;
using eBlog.Core;

namespace eBlog.Web.Admin
{
    public partial class Login : PageBase
    {
        /// <summary>
        /// Data access provider used by the login handler to read and update the Admin row.
        /// </summary>
        IDBBase dal = DBFactory.GetDbProvider();

        protected void Page_Load(object sender, EventArgs e)
        {
            // Sign-out runs only on the initial request, never on a postback of this page.
            if (!Page.IsPostBack)
            {
                switch (action)
                {
                    case "quit":
                        // When no eBlogAdmin cookie was sent, the cookie lookup yields null and
                        // the indexer throws; the empty catch lets sign-out go on and still expire
                        // the cookie.
                        try
                        {
                            DataCache.RemoveCache("Role_" + this.Request.Cookies["eBlogAdmin"].Values["name"]);
                        }
                        catch (Exception)
                        { }
                        // A cookie of the same name that expired 30 minutes ago tells the browser
                        // to discard its copy.
                        HttpCookie cookie = new HttpCookie("eBlogAdmin");
                        cookie.Expires = DateTime.Now.AddMinutes(-30);
                        Response.Cookies.Add(cookie);
                        break;
                    default:
                        break;
                }
            }
        }
        public void btnLogin_Click(object sender, System.EventArgs e)
        {
            // Entries use a "field::message" form so that all missing fields are reported together
            // in one message box.
            ArrayList errorInfo = new ArrayList();
            if (String.IsNullOrEmpty(PageValidate.Form("admin_username")))
            {
                errorInfo.Add("admin_username::管理员不能为空，请输入管理员名称！");
            }
            if (String.IsNullOrEmpty(PageValidate.Form("admin_password")))
            {
                errorInfo.Add("admin_password::密码不能为空，请输入管理员密码！");
            }
            if (String.IsNullOrEmpty(PageValidate.Form("admin_safecode")))
            {
                errorInfo.Add("admin_safecode::安全码不能为空，请输入安全码！");
            }

            if (errorInfo.Count > 0)
            {
                string[] str = (string[])errorInfo.ToArray(typeof(string));
                // The separator is the two characters backslash and n, not a newline character.
                string strValue = String.Join("\\n", str);
                MessageBox.Show(this, strValue);
                return;
            }
            string uname = PageValidate.Form("admin_username");
            // Only the MD5 form of the password is compared with the stored PassWord column.
            string upass = MD5.Encrypt(PageValidate.Form("admin_password"));
            string utoke = PageValidate.Form("admin_safecode");

            // The safe code is checked against the site key before any database query, and the
            // message does not say which input was wrong.
            if (utoke != ConfigHelper.SiteKey)
            { 
                MessageBox.Show(this, "管理员或密码或安全码错误!"); 
                return;
            }

            // Parameterised lookup on login name and hashed password; a null result means no match
            // and falls to the else branch.
            eBlog.Entity.Admin adminEntity = dal.From<eBlog.Entity.Admin>().Where("LoginName=@LoginName and PassWord=@PassWord")
                                                .SetString("LoginName", uname)
                                                .SetString("PassWord", upass).GetModel<eBlog.Entity.Admin>();
            if (adminEntity != null)
            {
                //更新字段--登录IP
                adminEntity.LastLoginIP = Request.UserHostAddress;
                // LoginCount is nullable, and adding 1 to null would leave it null, so a first
                // login starts the count at 1.
                if (adminEntity.LoginCount == null)
                { adminEntity.LoginCount = 1; }
                else
                { adminEntity.LoginCount += 1; }
                adminEntity.LastLoginTime = TimeParser.GetNowTime();
                adminEntity.TableName = "Admin";
                //更新
                dal.Update<eBlog.Entity.Admin>(adminEntity);

                //写入Cookie
                HttpCookie cookie = new HttpCookie("eBlogAdmin");
                cookie.Values["id"] = adminEntity.ID.ToString();
                cookie.Values["name"] = adminEntity.LoginName;
                // The display name is URL-encoded so that any characters in it survive inside the
                // multi-value cookie.
                cookie.Values["adminname"] = Server.UrlEncode(adminEntity.AdminName);
                // The key value comes from MD5.FormatCookie applied to the login name.
                cookie.Values["key"] = MD5.FormatCookie(adminEntity.LoginName);
                
                cookie.Expires = DateTime.Now.AddMinutes(30);//有效期
                Response.Cookies.Add(cookie);
                Response.Redirect("index.aspx");
            }
            else
            {
                MessageBox.Show(this, "管理员或密码错误!");
            }
        }
    }
}
