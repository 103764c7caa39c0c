/*
 * Front-end registration page. A request without an action renders the register.html template,
 * while action=register reads the username, email and password from the posted form and tries to
 * create the account. A visitor who already has a User cookie is redirected to the site root
 * before either path runs. A new user is stored only when no existing user matches the login name
 * or the email, and on success the same User cookie is written, which the next visit treats as
 * logged in.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using eBlog.Core;

using DBScript;
using eBlog.Entity;
using eBlog.Service;
using eBlog.Cache;
using eBlog.Common;
using eBlog.Common.Files;
using eBlog.Common.Security;

namespace eBlog.Web.Users
{
    public partial class Register : PageBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            IsLogin();
            string action = Request.QueryString["action"];
            if (!string.IsNullOrEmpty(action))
            {
                if (action == "register")
                {
                    RegisterUser();
                }
            }
            else
            {
                Init_Template();
                TemplateUrl = "/Users/register.html";
                WriteHTML();
            }
        }

        /// <summary>
        /// 注册用户
        /// </summary>
        protected void RegisterUser()
        {
            var username = Request.Form["User[username]"];
            var email = Request.Form["User[email]"];
            var pwd = Request.Form["User[password]"];

            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(pwd) && !string.IsNullOrEmpty(username))
            {
                IDBBase dal=DBFactory.GetDbProvider();

                // One query matches either the login name or the email, so a clash in either field
                // blocks registration.
                User existUser= dal.From<User>().Where("(LoginName=@userName or Email=@userEmail)")
                    .SetString("userEmail", email)
                    .SetString("userName", username)
                    .GetModel<User>();

                if (existUser == null)
                {
                    //尝试注册新用户
                    User user = new User();
                    user.Email = email;
                    user.LoginName = username;
                    user.PassWord = MD5.Encrypt(pwd);
                    user.Enable = true;
                    user.CreateTime = DateTime.Now;
                    var userid = UserService.AddUser(user);

                    // If AddUser returns zero or less, no cookie is set and no message is shown.
                    if (userid > 0)
                    {
                        HttpCookie cookie = new HttpCookie("User");
                        cookie["id"] = userid.ToString();
                        cookie["name"] = Server.UrlEncode(user.LoginName);

                        // The cookie holds the id, the URL-encoded name and a key built from the
                        // login name, and it expires 300 minutes after registration.
                        cookie["key"] = MD5.FormatCookie(user.LoginName);
                        cookie.Expires = DateTime.Now.AddMinutes(300);
                        Response.Cookies.Add(cookie);
                        Response.Redirect(ConfigHelper.SiteUrl);
                    }
                }
                else
                {
                    MessageBox.Show("用户名/邮箱已被注册!");
                }
            }
            else
            {
                MessageBox.Show("把资料输入全sa");
            }
        }

        /// <summary>
        /// 用户是否已经登陆了..
        /// </summary>
        protected void IsLogin()
        {
            //已经登录
            var userCookie = Request.Cookies["User"];
            if (userCookie != null)
            {
                Response.Redirect(ConfigHelper.SiteUrl);
            }
        }
    }
}
