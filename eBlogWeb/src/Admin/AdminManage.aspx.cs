/*
 * Admin-account page that, depending on the action value, shows a paged list of admin records,
 * shows a form to add or edit one with a role drop-down, or deletes one or more records. Every
 * request first passes the admin login check. On first load Page_Load dispatches on the action.
 * The save button posts back to btnSave_Click, which validates, hashes the password and either
 * updates the loaded record or inserts a new one after a login-name duplicate check. Validation
 * failures go back as field::message pairs in the ErrCodeStr hidden field. Three static helpers
 * each read a single column of an Admin row by id.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using eBlog.Core;
using eBlog.Entity;
using eBlog.Common;
using System.Data;
using eBlog.Common.Security;
using DBScript;

namespace eBlog.Web.Admin
{
    public class AdminManage : PageBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm cpform;
        protected System.Web.UI.HtmlControls.HtmlInputHidden Referrer;
        protected Panel edit;
        protected TextBox txtLoginName;
        protected TextBox txtAdminName;
        protected TextBox txtPassWord;
        protected DropDownList selRole_ID;
        protected Button btnSave;
        protected Panel list;
        protected Repeater RPLIST;
        protected Literal PageNav;
        protected System.Web.UI.HtmlControls.HtmlInputHidden ErrCodeStr;

        /// <summary>
        /// Data-access provider obtained once per page instance and shared by every instance method
        /// below; the static helpers open their own.
        /// </summary>
        readonly IDBBase dal = DBFactory.GetDbProvider();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before any branch, postbacks included, so nothing below is reached unless the
            // admin login check passes.
            PageValidate.CheckAdminLogin(this);
            if (!Page.IsPostBack)
            {
                switch (action)
                {
                    // Add and edit share one form, and the role list must be bound before
                    // ShowInfo, because ShowInfo selects the stored role among those items.
                    case "add":
                    case "edit":
                        edit.Visible = true;
                        list.Visible = false;
                        BindRoleSelect();
                        ShowInfo();
                        return;
                    // Deletes and then redirects, so no panel is shown for this action.
                    case "del":
                        delInfo();
                        return;
                    default:
                        edit.Visible = false;
                        list.Visible = true;
                        BindList();
                        return;
                }
              
            }
        }
        private void BindList()
        {
            int pageIdx;
            // A missing or non-numeric page parameter falls back to the first page.
            if (!int.TryParse(Request.Params["page"], out pageIdx))
            {
                pageIdx = 1;
            }
             // The ArrayList carries the current page's rows at index 0 and the total row count at
             // index 1; the count feeds the pager.
             ArrayList result = dal.Page(pageIdx, PageSize).GetListAndCount<eBlog.Entity.Admin>();
             List<eBlog.Entity.Admin> adminList = result[0] as List<eBlog.Entity.Admin>;
             ListCount = (int)result[1];
             RPLIST.DataSource = adminList;
             RPLIST.DataBind();
             PageNav.Text = Pager.PageInfo(ListCount, PageSize, pageIdx);
        }
        /// <summary>
        /// 显示角色管理
        /// </summary>
        private void BindRoleSelect()
        {
            List<AdminRole> roles = dal.GetList<AdminRole>();
            // Clearing first keeps repeated calls, such as the one on every save postback, from
            // adding duplicate entries.
            selRole_ID.Items.Clear();
            // The placeholder has an empty value and sits first, so leaving it selected posts no
            // role id.
            selRole_ID.Items.Add(new ListItem("请 选 择", ""));
            if (roles.Count == 0)
            {
                return;
            }
            foreach (var item in roles)
            {
                selRole_ID.Items.Add(new ListItem(item.RoleName, item.ID.ToString()));
            }
        }
        public void btnSave_Click(object sender, System.EventArgs e)
        {
            // The edit panel and role list are restored on this postback before validation, so the
            // form is still shown when errors are returned.
            edit.Visible = true;
            BindRoleSelect();

            // Each error is 'controlId::message'. All of them are joined with a literal
            // backslash-n pair (two characters, not a newline) into ErrCodeStr, and nothing is
            // saved.
            ArrayList strErr = new ArrayList();
            if (txtLoginName.Text == "")
            {
                strErr.Add("txtLoginName::本项不能为空，请输入字符！");
            }
            if (txtAdminName.Text == "")
            {
                strErr.Add("txtAdminName::本项不能为空，请输入字符！");
            }
            // A password is required only when adding; on edit an empty box keeps the stored hash.
            if (txtPassWord.Text == "" && action == "add")
            {
                strErr.Add("txtPassWord::本项不能为空，请输入字符！");
            }
            // The role is read from the raw form post rather than from selRole_ID, because
            // BindRoleSelect has just cleared and rebuilt the list, discarding the control's
            // posted selection.
            if (!PageValidate.IsNumber(Request.Form["selRole_ID"]))
            {
                strErr.Add("selRole_ID::请选择权限管理角色！");
            }
            if (strErr.Count > 0)
            {
                string[] strErrCode = (string[])strErr.ToArray(typeof(String));
                string ErrCode = string.Join("\\n", strErrCode);
                ErrCodeStr.Value = ErrCode;
                return;
            }

            #region 赋值
            string LoginName = txtLoginName.Text;
            string AdminName = txtAdminName.Text;
            string PassWord = txtPassWord.Text;
            int RoleID = int.Parse(Request.Form["selRole_ID"]);
            #endregion

            // An update needs both a positive id and the edit action; anything else, including
            // edit with id 0, falls through to an insert.
            if (id > 0 && action == "edit")
            {
                #region 修改
                eBlog.Entity.Admin model = dal.GetModel<eBlog.Entity.Admin>(id);
                model.LoginName = LoginName;
                model.AdminName = AdminName;
                if (!string.IsNullOrEmpty(PassWord))
                {
                    model.PassWord = MD5.Encrypt(PassWord);
                }
                model.RoleID = RoleID;
                model.TableName = "Admin";

                dal.Update(model);

                #endregion
            }
            else
            {
                #region 新增
                eBlog.Entity.Admin model = new eBlog.Entity.Admin();
                model.LoginName = LoginName;
                model.AdminName = AdminName;
                // A new account starts with the current time and this request's client address as
                // its last login, and with zero logins.
                model.LastLoginTime = TimeParser.GetNowTime();
                model.LastLoginIP = Request.UserHostAddress;
                model.LoginCount = 0;
                model.PassWord = MD5.Encrypt(PassWord);
                model.RoleID = RoleID;

                //判断登录名是否在系统中存在
                if (dal.From<eBlog.Entity.Admin>().Where("LoginName='" + model.LoginName.Replace("'", "''") + "'").Exists())
                {
                    ErrCodeStr.Value = "txtLoginName::登录名已经存在！";
                    return;
                }
                model.TableName = "Admin";

                // The value returned by Add is appended as a URL fragment; Redirect ends this
                // request, so nothing after it runs.
                Response.Redirect(Request.Url.AbsolutePath + "#" + dal.Add<eBlog.Entity.Admin>(model));
                #endregion
            }
           
        }
        /// <summary>
        /// 显示信息
        /// </summary>
        private void ShowInfo()
        {
            try
            {
                // UrlReferrer is null when the browser sends no referrer; the resulting exception
                // is swallowed and Referrer keeps its previous value.
                Referrer.Value = Request.UrlReferrer.PathAndQuery;
            }
            catch
            {
            }
            if (id > 0 && action == "edit")
            {
                eBlog.Entity.Admin AdminModel = dal.GetModel<eBlog.Entity.Admin>(id);
                txtLoginName.Text = AdminModel.LoginName;
                txtAdminName.Text = AdminModel.AdminName;
                txtPassWord.Text = AdminModel.PassWord;
                try
                {
                    // FindByValue returns null when the stored role id is not in the list. The
                    // call then throws, the exception is ignored, and the placeholder stays
                    // selected.
                    selRole_ID.Items.FindByValue(AdminModel.RoleID.ToString()).Selected = true;
                }
                catch
                {
                }
                btnSave.Text = "编 辑";
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private void delInfo()
        {
            // A posted comma-separated checkallid list takes priority; when it is empty, only the
            // request's id is deleted. Each piece is trimmed and parsed, and non-numeric pieces
            // are skipped, so '3, x,5' deletes 3 and 5.
            string ids = PageValidate.Form("checkallid");
            foreach (string s in (string.IsNullOrEmpty(ids) ? id.ToString() : ids).Split(','))
            {
                int delId;
                if (int.TryParse(s.Trim(), out delId)) { dal.Delete<eBlog.Entity.Admin>(delId); }
            }
            // Redirecting to the bare path drops action and id from the query string, so a refresh
            // does not repeat the delete.
            Response.Redirect(Request.Url.AbsolutePath); 
        }

        /// <summary>
        /// Static, so it can be called without a page instance, and it opens its own provider. Null
        /// or empty input returns an empty string.
        /// </summary>
        public static string getAdminName(string idstr)
        {
            if (string.IsNullOrEmpty(idstr))
                return "";
            IDBBase dal = DBFactory.GetDbProvider();
            // int.Parse throws on non-numeric input, so only an integer value is concatenated into
            // the WHERE text.
            int id=int.Parse(idstr);
            return dal.From("Admin").Select("adminname").Where("id="+id).GetString();
        }

        /// <summary>
        /// Unlike getAdminName there is no empty check, so null or empty input reaches int.Parse
        /// and throws.
        /// </summary>
        public static string getAdminLoginName(string idstr)
        {
            IDBBase dal = DBFactory.GetDbProvider();
            int id=int.Parse(idstr);
            return dal.From("Admin").Select("loginname").Where("id="+id).GetString();
        }

        /// <summary>
        /// Same lookup pattern as the helpers above, returning the column through GetInt.
        /// </summary>
        public static int getAdminRoleID(string idstr)
        {
            IDBBase dal = DBFactory.GetDbProvider();
            int id=int.Parse(idstr);
            return dal.From("Admin").Select("Role_ID").Where("id="+id).GetInt();
        }
    }
}
