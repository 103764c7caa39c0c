/*
 * Admin page for site links: it lists them paged, fills an edit form for add or edit, and deletes
 * one id or a comma-separated list. Unlike the other management pages, Page_Load does not switch
 * panels; add and edit fill the form and also bind the list. A postback with action del deletes.
 * btnSave_Click validates the text and order fields, expands a ${siteurl} token in the address and
 * maps three check boxes onto columns. It then either updates and returns to the referring page,
 * or inserts and redirects.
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
using eBlog.Common.Files;
using System.Collections.Generic;
namespace eBlog.Web.Admin
{
    public class LinksManage : PageBase
    {
        protected HtmlForm cpform;
        protected HtmlInputHidden Referrer;
        protected Panel list;
        protected Repeater RPLIST;
        protected Literal PageNav;
        protected Panel edit;
        protected TextBox txtName;
        protected TextBox txtHref;
        protected TextBox txtDescription;
        protected TextBox txtDisplayorder;
        protected CheckBox chkStatus;
        protected CheckBox chkPosition;
        protected CheckBox chkTarget;
        protected Button btnSave;
        protected HtmlInputHidden ErrCodeStr;

        /// <summary>
        /// Provider shared by every method of this page instance.
        /// </summary>
        IDBBase dal = DBFactory.GetDbProvider();
        protected void Page_Load(object sender, EventArgs e)
        {
            PageValidate.CheckAdminLogin(this);
            if (!Page.IsPostBack)
            {
                switch (action)
                {
                    case "add":
                    case "edit":
                        // For both add and edit the form is filled and the list is bound, so both
                        // render on the same request.
                        ShowInfo();
                        BindList();
                        return;
                    case "del":
                        delInfo(); return;
                    // show renders the page without filling the form or binding the list.
                    case "show": 
                        return;
                    default:
                        BindList();
                        return;
                }
            }
            else
            {
                // Postbacks other than del are left to btnSave_Click.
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
            ArrayList result = dal.Page(pageIdx, PageSize).GetListAndCount<Links>();
            List<Links> linkList = result[0] as List<Links>;
            ListCount = (int)result[1];
            RPLIST.DataSource = linkList;
            RPLIST.DataBind();
            PageNav.Text = Pager.PageInfo(ListCount, PageSize, pageIdx);
        }
        public void btnSave_Click(object sender, System.EventArgs e)
        {
            ArrayList strErr = new ArrayList();
            // Keeps the form visible on this postback while errors are shown.
            edit.Visible = true;
            if (txtName.Text == "")
            {
                strErr.Add("txtName::Name不能为空，请输入字符！");
            }
            if (txtHref.Text == "")
            {
                strErr.Add("txtHref::Href不能为空，请输入字符！");
            }
            if (txtDescription.Text == "")
            {
                strErr.Add("txtDescription::Description不能为空，请输入字符！");
            }
            // The order must pass IsNumber before the int.Parse below can run.
            if (!PageValidate.IsNumber(txtDisplayorder.Text))
            {
                strErr.Add("txtDisplayorder::Displayorder必须输入数字整数！");
            }
            if (strErr.Count > 0)
            {
                string[] strErrCode = (string[])strErr.ToArray(typeof(String));
                string ErrCode = string.Join("\\n", strErrCode);
                ErrCodeStr.Value = ErrCode;
                return;
            }

            #region 赋值
            string Name = txtName.Text;
            // The ${siteurl} token is replaced with the configured site address before saving, so
            // '${siteurl}/about' is stored as the site address followed by '/about', and the form
            // later shows the expanded text.
            string Href = txtHref.Text.Replace("${siteurl}",ConfigHelper.SiteUrl);
            string Description = txtDescription.Text;
            int Displayorder = int.Parse(txtDisplayorder.Text);
            #endregion

            if (action == "edit" && id > 0)
            {
                #region 修改
                Links model = dal.GetModel<Links>(id);
                model.Name = Name;
                model.Href = Href;
                model.Description = Description;
                model.Displayorder = Displayorder;
                // The check boxes map to columns: Status 1 or 0, Position 1 or 2, Target _blank or
                // _self. ShowInfo reverses this mapping.
                model.Status = chkStatus.Checked ? 1 : 0;
                model.Position = chkPosition.Checked ? 1 : 2;
                model.Target = chkTarget.Checked ? "_blank" : "_self";
                dal.Update(model);
                // After an update a message is shown and the browser goes back to the page
                // captured in Referrer by ShowInfo.
                MessageBox.ShowAndRedirect(this, "修 改 完 成!", Referrer.Value);
                #endregion
            }
            else
            {
                #region 新增
                Links model = new Links();
                // New links start with Type 0, zero hits and the current time as their creation
                // date.
                model.Type = 0;
                model.Name = Name;
                model.Href = Href;
                model.Description = Description;
                model.Displayorder = Displayorder;
                model.Status = 0;
                model.Createdate = DateTime.Now;
                model.Hit = 0;
                model.Status = chkStatus.Checked ? 1 : 0;
                model.Position = chkPosition.Checked ? 1 : 2;
                model.Target = chkTarget.Checked ? "_blank" : "_self";
                // The value returned by Add becomes the URL fragment, and Redirect ends the
                // request.
                Response.Redirect(Request.Url.AbsolutePath + "#" + dal.Add<Links>(model));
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
                Links model = dal.GetModel<Links>(id);
                txtName.Text = model.Name;
                txtHref.Text = model.Href;
                txtDescription.Text = model.Description;
                txtDisplayorder.Text = model.Displayorder.ToString();
                // Any stored Position other than 1, such as 2, shows as unchecked. Likewise, any
                // Target other than _blank shows as unchecked.
                chkStatus.Checked = (model.Status == 1 ? true : false);
                chkPosition.Checked = (model.Position == 1 ? true : false);
                chkTarget.Checked = (model.Target == "_blank" ? true : false);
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
                // Only a list of integers separated by commas, with optional spaces, reaches the
                // IN clause; anything else deletes nothing but still redirects.
                if (Regex.IsMatch(str_id, @"^\s*\d+\s*(,\s*\d+\s*)*$"))
                {
                    dal.From("Links").Where("id in (" + str_id + ")").Delete();
                }
            }
            else
            {
                // With no list posted, only the single request id is deleted.
                dal.Delete<Links>(id);
            }
            Response.Redirect(Request.Url.AbsolutePath);
        }
    }
}
