/*
 * Admin page for user accounts, following the same pattern as the comment page. After the admin
 * login check, first loads show a paged list, fill an add or edit form, or delete, and a postback
 * with action del also deletes. btnSave_Click requires the text fields and valid dates, and
 * reports failures as field::message pairs in ErrCodeStr. It then updates the record for the given
 * id, or inserts a new one and redirects. Bulk deletes run only when the posted id list is
 * integers separated by commas.
 */
using System;
using System.Data;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using eBlog.Core;
using eBlog.Entity;
using eBlog.Common;
using DBScript;
using System.Collections.Generic;
namespace eBlog.Web.Admin
{
    public class UserManage : PageBase
    {
        protected HtmlForm cpform;
        protected HtmlInputHidden Referrer;
        protected Panel edit;
        protected Label lblID;
        protected TextBox txtLoginName;
        protected TextBox txtEmail;
        protected TextBox txtCreateTime;
        protected TextBox txtLastLoginTime;
        protected TextBox txtRealName;
        protected TextBox txtAddress;
        protected TextBox txtUrl;
        protected CheckBox chkEnable;
        protected Button btnSave;
        protected Panel list;
        protected Repeater RPLIST;
        protected Literal PageNav;
        protected Panel show;
        protected HtmlInputHidden ErrCodeStr;

        /// <summary>
        /// Provider shared by every method of this page instance.
        /// </summary>
        IDBBase dal = DBFactory.GetDbProvider();
        protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs on first loads and postbacks alike, before the action is read.
            PageValidate.CheckAdminLogin(this);
            if (!Page.IsPostBack)
            {
                switch (action)
                {
                    case "add":
                    case "edit":
                        edit.Visible = true;
                        list.Visible = false;
                        ShowInfo();
                        return;
                    case "del":
                        delInfo();
                        return;
                    // show hides both the list and edit panels and loads no data.
                    case "show":
                        edit.Visible = false;
                        list.Visible = false;
                        return;
                    default:
                        edit.Visible = false;
                        list.Visible = true;
                        BindList();
                        return;
                }
            }
            else
            {
                // On postback only del is handled here; saves arrive through btnSave_Click.
                if (action == "del")
                {
                    delInfo();
                }
            }    
        }

        private void BindList()
        {
            int pageIdx;
            // A missing or non-numeric page parameter falls back to page 1.
            if (!int.TryParse(Request.Params["page"],out pageIdx))
            {
                pageIdx = 1;
            }
            // Index 0 holds this page's users and index 1 the total count used by the pager.
            ArrayList result = dal.Page(pageIdx, PageSize).GetListAndCount<eBlog.Entity.User>();
             List<eBlog.Entity.User> userList = result[0] as List<eBlog.Entity.User>;
             ListCount = (int)result[1];
             RPLIST.DataSource = userList;
             RPLIST.DataBind();
            PageNav.Text = Pager.PageInfo(ListCount, PageSize, pageIdx);
        }
        public void btnSave_Click(object sender, System.EventArgs e)
        {
            ArrayList strErr = new ArrayList();
            // Keeps the form visible on this postback while errors are shown.
            edit.Visible = true;
            if (txtLoginName.Text == "")
            {
                strErr.Add("txtLoginName::LoginName不能为空，请输入字符！");
            }
            if (txtEmail.Text == "")
            {
                strErr.Add("txtEmail::Email不能为空，请输入字符！");
            }
            // Both dates are checked here, so the DateTime.Parse calls below run only on text that
            // passed IsDateTime.
            if (!PageValidate.IsDateTime(txtCreateTime.Text))
            {
                strErr.Add("txtCreateTime::CreateTime必须输入时间格式2010-12-31，请选择日期时间！");
            }
            if (!PageValidate.IsDateTime(txtLastLoginTime.Text))
            {
                strErr.Add("txtLastLoginTime::LastLoginTime必须输入时间格式2010-12-31，请选择日期时间！");
            }
            if (txtRealName.Text == "")
            {
                strErr.Add("txtRealName::RealName不能为空，请输入字符！");
            }
            if (txtAddress.Text == "")
            {
                strErr.Add("txtAddress::Address不能为空，请输入字符！");
            }
            if (txtUrl.Text == "")
            {
                strErr.Add("txtUrl::Url不能为空，请输入字符！");
            }
            // Any failure returns before parsing. The messages are joined with a literal
            // backslash-n pair into ErrCodeStr.
            if (strErr.Count > 0)
            {
                string[] strErrCode = (string[])strErr.ToArray(typeof(String));
                string ErrCode = string.Join("\\n", strErrCode);
                ErrCodeStr.Value = ErrCode;
                return;
            }

            #region 赋值
            string LoginName = txtLoginName.Text;
            string Email = txtEmail.Text;
            DateTime CreateTime = DateTime.Parse(txtCreateTime.Text);
            DateTime LastLoginTime = DateTime.Parse(txtLastLoginTime.Text);
            string RealName = txtRealName.Text;
            string Address = txtAddress.Text;
            string Url = txtUrl.Text;
            // The check box state is stored directly as the Enable flag.
            bool Enable = chkEnable.Checked;
            #endregion

            // An update needs the edit action and a positive id; anything else inserts a new user.
            // The update branch does not redirect, so the form stays on screen.
            if (action == "edit" && id > 0)
            {
                #region 修改
                eBlog.Entity.User model = dal.GetModel<eBlog.Entity.User>(id);
                model.LoginName = LoginName;
                model.Email = Email;
                model.CreateTime = CreateTime;
                model.LastLoginTime = LastLoginTime;
                model.RealName = RealName;
                model.Address = Address;
                model.Url = Url;
                model.Enable = Enable;
                dal.Update(model);
                #endregion
            }
            else
            {
                #region 新增
                eBlog.Entity.User model = new eBlog.Entity.User();
                model.LoginName = LoginName;
                model.Email = Email;
                model.CreateTime = CreateTime;
                model.LastLoginTime = LastLoginTime;
                model.RealName = RealName;
                model.Address = Address;
                model.Url = Url;
                model.Enable = Enable;
                // The value returned by Add becomes the URL fragment, and Redirect ends the
                // request.
                Response.Redirect(Request.Url.AbsolutePath + "#" + dal.Add<eBlog.Entity.User>(model));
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
                // With no referrer, UrlReferrer is null, the exception is ignored, and Referrer is
                // left unchanged.
                Referrer.Value = Request.UrlReferrer.PathAndQuery;
            }
            catch
            {
            }
            if (id > 0 && action == "edit")
            {
                eBlog.Entity.User model = dal.GetModel<eBlog.Entity.User>(id);
                lblID.Text = model.ID.ToString();
                txtLoginName.Text = model.LoginName;
                txtEmail.Text = model.Email;
                // Both times are written with the default DateTime format, which is the text
                // btnSave_Click later checks and parses.
                txtCreateTime.Text = model.CreateTime.ToString();
                txtLastLoginTime.Text = model.LastLoginTime.ToString();
                txtRealName.Text = model.RealName;
                txtAddress.Text = model.Address;
                txtUrl.Text = model.Url;
                chkEnable.Checked = model.Enable;
                btnSave.Text = "编 辑";
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private void delInfo()
        {
            string str_id = PageValidate.Form("checkallid");
            if (!string.IsNullOrEmpty(str_id))
            {
                // For example '2, 8' becomes 'id in (2, 8)'. A list that does not match the
                // pattern deletes nothing but still redirects.
                if (Regex.IsMatch(str_id, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
                {
                    dal.From("User").Where("id in (" + str_id + ")").Delete();
                }
            }
            else
            {
                // With no list posted, only the single request id is deleted.
                dal.Delete<eBlog.Entity.User>(id);
            }
            // The bare path drops action and id, so a refresh cannot repeat the delete.
            Response.Redirect(Request.Url.AbsolutePath);
        }
    }
}
