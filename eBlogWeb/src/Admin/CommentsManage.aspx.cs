/*
 * Admin page for blog comment records, with the same list, add/edit and delete dispatch as the
 * other management pages. After the admin login check, first loads route on the action value. A
 * postback whose action is del also runs the delete, so a posted checkbox form can remove several
 * rows. btnSave_Click checks the format of every field and returns field::message errors through
 * ErrCodeStr. It then updates the record loaded by id or inserts a new one and redirects. Bulk
 * deletes accept only a comma-separated list of integers before building an IN clause.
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
    public class CommentsManage : PageBase
    {
        protected HtmlForm cpform;
        protected HtmlInputHidden Referrer;
        protected Panel edit;
        protected Label lblID;
        protected TextBox txtTargetID;
        protected TextBox txtParentID;
        protected TextBox txtUserID;
        protected TextBox txtName;
        protected TextBox txtEmail;
        protected TextBox txtSiteUrl;
        protected TextBox txtContent;
        protected TextBox txtIP;
        protected TextBox txtCreateDate;
        protected TextBox txtStaus;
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
            // The login check runs on both first loads and postbacks, before any action is
            // handled.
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
                    // show hides both the list and edit panels; the show panel itself is not
                    // changed here.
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
                // On postback only del is handled here; saves arrive through btnSave_Click
                // instead.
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
            if (!int.TryParse(Request.Params["page"], out pageIdx))
            {
                pageIdx = 1;
            }
            // Index 0 holds this page's rows and index 1 the total count used by the pager.
            ArrayList result = dal.Page(pageIdx, PageSize).GetListAndCount<Comments>();
            List<Comments> commentList = result[0] as List<Comments>;
            ListCount = (int)result[1];
            RPLIST.DataSource = commentList;
            RPLIST.DataBind();
            PageNav.Text = Pager.PageInfo(ListCount, PageSize, pageIdx);
        }
        public void btnSave_Click(object sender, System.EventArgs e)
        {
            ArrayList strErr = new ArrayList();
            // Keeps the form visible on this postback, so errors or the entered values stay on
            // screen.
            edit.Visible = true;
            // Every numeric and date field is checked here, so the int.Parse and DateTime.Parse
            // calls below run only after all checks have passed.
            if (!PageValidate.IsNumber(txtTargetID.Text))
            {
                strErr.Add("txtTargetID::TargetID必须输入数字整数！");
            }
            if (!PageValidate.IsNumber(txtParentID.Text))
            {
                strErr.Add("txtParentID::ParentID必须输入数字整数！");
            }
            if (!PageValidate.IsNumber(txtUserID.Text))
            {
                strErr.Add("txtUserID::UserID必须输入数字整数！");
            }
            if (txtName.Text == "")
            {
                strErr.Add("txtName::Name不能为空，请输入字符！");
            }
            if (txtEmail.Text == "")
            {
                strErr.Add("txtEmail::Email不能为空，请输入字符！");
            }
            if (txtSiteUrl.Text == "")
            {
                strErr.Add("txtSiteUrl::SiteUrl不能为空，请输入字符！");
            }
            if (txtContent.Text == "")
            {
                strErr.Add("txtContent::Content不能为空，请输入字符！");
            }
            if (txtIP.Text == "")
            {
                strErr.Add("txtIP::IP不能为空，请输入字符！");
            }
            if (!PageValidate.IsDateTime(txtCreateDate.Text))
            {
                strErr.Add("txtCreateDate::CreateDate必须输入时间格式2010-12-31，请选择日期时间！");
            }
            if (!PageValidate.IsNumber(txtStaus.Text))
            {
                strErr.Add("txtStaus::Staus必须输入数字整数！");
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
            int TargetID = int.Parse(txtTargetID.Text);
            int ParentID = int.Parse(txtParentID.Text);
            int UserID = int.Parse(txtUserID.Text);
            string Name = txtName.Text;
            string Email = txtEmail.Text;
            string SiteUrl = txtSiteUrl.Text;
            string Content = txtContent.Text;
            string IP = txtIP.Text;
            DateTime CreateDate = DateTime.Parse(txtCreateDate.Text);
            int Staus = int.Parse(txtStaus.Text);
            #endregion

            // An update needs the edit action and a positive id; otherwise a new comment is
            // inserted. The update branch does not redirect, so the form stays on screen after
            // saving.
            if (action == "edit" && id > 0)
            {
                #region 修改
                Comments model = dal.GetModel<Comments>(id);
                model.TargetID = TargetID;
                model.ParentID = ParentID;
                model.UserID = UserID;
                model.Name = Name;
                model.Email = Email;
                model.SiteUrl = SiteUrl;
                model.Content = Content;
                model.IP = IP;
                model.CreateDate = CreateDate;
                model.Staus = Staus;
                dal.Update(model);
                #endregion
            }
            else
            {
                #region 新增
                Comments model = new Comments();
                model.TargetID = TargetID;
                model.ParentID = ParentID;
                model.UserID = UserID;
                model.Name = Name;
                model.Email = Email;
                model.SiteUrl = SiteUrl;
                model.Content = Content;
                model.IP = IP;
                model.CreateDate = CreateDate;
                model.Staus = Staus;
                // The value returned by Add becomes the URL fragment; Redirect ends the request
                // here.
                Response.Redirect(Request.Url.AbsolutePath + "#" + dal.Add<Comments>(model));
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
                // Each column is copied into its box as text. CreateDate is written with the
                // default DateTime format, and btnSave_Click later parses that text back.
                Comments model = dal.GetModel<Comments>(id);
                lblID.Text = model.ID.ToString();
                txtTargetID.Text = model.TargetID.ToString();
                txtParentID.Text = model.ParentID.ToString();
                txtUserID.Text = model.UserID.ToString();
                txtName.Text = model.Name;
                txtEmail.Text = model.Email;
                txtSiteUrl.Text = model.SiteUrl;
                txtContent.Text = model.Content;
                txtIP.Text = model.IP;
                txtCreateDate.Text = model.CreateDate.ToString();
                txtStaus.Text = model.Staus.ToString();
                btnSave.Text = "编 辑";
            }
        }
        /// <summary>
        /// 删除
        /// </summary>
        private void delInfo()
        {
            // When a checkallid list is posted, nothing is deleted unless it matches integers
            // separated by commas with optional spaces. For example '4, 7 ,9' becomes 'id in (4, 7
            // ,9)', while '4;x' deletes nothing but still redirects.
            string str_id = PageValidate.Form("checkallid");
            if (!string.IsNullOrEmpty(str_id))
            {
                if (Regex.IsMatch(str_id, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
                {
                    dal.From("Comments").Where("id in (" + str_id + ")").Delete();
                }
            }
            else
            {
                // With no list posted, only the single request id is deleted.
                dal.Delete<Comments>(id);
            }
            // The bare path drops action and id, so a refresh cannot repeat the delete.
            Response.Redirect(Request.Url.AbsolutePath);
        }
    }
}
