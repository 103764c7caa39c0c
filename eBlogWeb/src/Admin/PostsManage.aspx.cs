/*
 * Admin page for listing, adding, editing, pinning and deleting blog posts. Page_Load requires an
 * admin login and loads settings, then dispatches on action. "add" and "edit" show the edit panel
 * with the category dropdown, "del" deletes, "settop" pins a post, and anything else shows the
 * paged list. btnSave_Click validates the form and turns the typed tag names into Terms IDs of
 * type 2, creating missing ones. It then keeps category (type 1) counts in step and updates or
 * inserts the Posts row. Posts.Tag holds those comma-separated Term IDs, which ShowInfo turns back
 * into names when editing.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using DBScript;
using eBlog.Service;
using eBlog.Entity;
using eBlog.Core;
using eBlog.Common;

namespace eBlog.Web.Admin
{
    public partial class PostsManage : PageBase
    {
        IDBBase dal = DBFactory.GetDbProvider();
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the action switch, so every branch, postbacks included, first passes the
            // admin login check.
            PageValidate.CheckAdminLogin(this);//检测是否已经登录
            SettingService.GetSetting();
            if (!Page.IsPostBack)
            {
                switch (action)
                {
                    case "add":
                        edit.Visible = true;
                        list.Visible = false;
                        bindType();
                        break;
                    case "edit":
                        edit.Visible = true;
                        list.Visible = false;
                        bindType();
                        ShowInfo();
                        break;
                    // On a plain request, no checkallid form value is present, so delInfo deletes
                    // the single post given by id.
                    case "del":
                        delInfo();
                        break;
                    case "settop":
                        setTop();
                        BindList();
                        bindType();
                        break;
                    default:
                        edit.Visible = false;
                        list.Visible = true;
                        BindList();
                        break;
                }
            }
            else
            {
                // The save button is handled by its click event; only a delete postback is routed
                // from here.
                if(action=="del")
                {
                    delInfo();
                }
            }
        }
        /// <summary>
        /// 绑定列表
        /// </summary>
        private void BindList()
        {
            int curpage;
            // A missing or non-numeric page parameter falls back to the first page.
            if (!int.TryParse(Request.Params["page"], out curpage))
            {
                curpage = 1;
            }
            // Only posts whose CodeName is null are listed; the result holds the page's
            // List<Posts> at index 0 and the total row count at index 1.
            ArrayList result = dal.Where("CodeName is null").Page(curpage, PageSize).GetListAndCount<Posts>();
            List<Posts> postList = result[0] as List<Posts>;
            ListCount = (int)result[1];

            RPLIST.DataSource = postList;
            RPLIST.DataBind();
            PageNav.Text = Pager.PageInfo(ListCount, PageSize, curpage);
        }
        /// <summary>
        /// 置顶
        /// </summary>
        private void setTop()
        {
            // Loads the post selected by id, sets TopStatus to 1 and writes the whole entity back.
            Posts p = dal.GetModel<Posts>(this.id);
            p.TopStatus = 1;

            dal.Update<Posts>(p);

            MessageBox.ShowAndRedirect(this, "置顶成功!", Request.Url.AbsolutePath);
        }

        public void btnSave_Click(object sender, System.EventArgs e)
        {
            ArrayList errorInfo = new ArrayList();

            // Keeps the edit panel visible so that a validation failure leaves the form on screen.
            edit.Visible = true;
            
            if (txtTitle.Text == "")
            {
                errorInfo.Add("txtTitle::Title不能为空，请输入字符！");
            }
            if (txtSummary.Text == "")
            {
                errorInfo.Add("txtSummary::Summary不能为空，请输入字符！");
            }
            if (txtContent.Text == "")
            {
                errorInfo.Add("txtContent::Content不能为空，请输入字符！");
            }
            if (txtTag.Text == "")
            {
                errorInfo.Add("txtTag::Tag不能为空，请输入字符！");
            }
            if (errorInfo.Count > 0)
            {
                string[] str = (string[])errorInfo.ToArray(typeof(string));
                string strValue = String.Join("\\n", str);
                MessageBox.Show(this, strValue);
                // The joined error text is also stored in the ErrCodeStr hidden field.
                ErrCodeStr.Value = strValue;
                return;
            }
            int typeintid;
            // A missing or invalid ddlType value leaves typeintid at 0, the value of the
            // dropdown's no-category option.
            int.TryParse(Request.Form["ddlType"], out typeintid);

#region 添加或编辑
            string title = this.txtTitle.Text;
            string summary = this.txtSummary.Text;
            string content = this.txtContent.Text;
            string tag="";
            //取与标签对应的tagid
            if (!string.IsNullOrEmpty(txtTag.Text.Trim()))
            {
                string tags = txtTag.Text.Trim();
                // Names are split on commas exactly as typed, so spaces around a comma stay part
                // of a name.
                string[] tagsNew = tags.Split(',');
                string tagStr = string.Empty;
                foreach (string str in tagsNew)
                {
                    // Each name has its single quotes doubled and is wrapped in quotes for the IN
                    // list; for example "news,it's" gives 'news','it''s'.
                    string safeStr = str.Replace("'", "''");
                    if (string.IsNullOrEmpty(tagStr))
                        tagStr = "'" + safeStr + "'";
                    else
                        tagStr = tagStr + ",'" + safeStr + "'";
                }

                //取所有标签符合输入内容的类型，如果没标签，新建
                List<eBlog.Entity.Terms> lstTerms = dal.Where(string.Format("Type=2 and Name in ({0})", tagStr)).GetList<eBlog.Entity.Terms>();
                //标签与标签分类不对应，在标签分类表中新增
                for (int i = 0; i < tagsNew.Length; i++)
                {
                    // For each typed name, every fetched tag with that exact name has its Count
                    // raised and its ID appended to tag; isadd notes whether any was found. A name
                    // typed twice is counted and appended twice.
                    bool isadd = false;
                    foreach (eBlog.Entity.Terms item in lstTerms)
                    {
                        // This comparison is exact and case-sensitive.
                        if (item != null && item.Name == tagsNew[i])
                        {
                            item.Count++;
                            dal.Update<Terms>(item);
                            isadd = true;
                            if (string.IsNullOrEmpty(tag))
                                tag = item.ID.ToString();
                            else
                                tag = tag + "," + item.ID;

                        }
                    }
                    if (!isadd)
                    {
                        Terms commitTag = new Terms();
                        // Re-checks the database by name before inserting; if a row already
                        // exists, the name is skipped and contributes no ID.
                        var check = dal.Where("Type=2 and Name=@name").SetString("name", tagsNew[i]).GetList<Terms>();
                        if (check.Count > 0)
                            continue;
                        commitTag.Name = tagsNew[i];
                        commitTag.Description = tagsNew[i];
                        // A new tag starts with DisplayOrder 100 and Count 1 for this post. For
                        // example, "news,c#" with news as ID 5 and c# inserted as ID 12 yields tag
                        // "5,12".
                        commitTag.DisplayOrder = 100;
                        commitTag.Count = 1;
                        commitTag.Type = 2;
                        commitTag.Createdate = DateTime.Now;
                        int tagId = dal.Add<Terms>(commitTag);
                        // Only a positive ID returned by Add is appended to tag.
                        if (tagId > 0)
                        {
                            if (string.IsNullOrEmpty(tag))
                                tag = tagId.ToString();
                            else
                                tag = tag + "," + tagId;
                        }
                    }
                }
            }
            // A checked box stores CommentStatus 0 and an unchecked one stores 1; ShowInfo maps 0
            // back to checked.
            int commentstatus = 1;
            if (chkCommentStatus.Checked)
                commentstatus = 0;
            else
                commentstatus = 1;

            int topStatus = 0;
            if (chkTopStatus.Checked)
                topStatus = 1;
            else
                topStatus = 0;

            bool topshow = false;
            if (chkTopShow.Checked)
                topshow = true;

            bool recommend = false;
            if (chkRecommend.Checked)
                recommend = true;
            // Updates only when action is "edit" with a positive id; any other case, including
            // "add", inserts a new post.
            if (action == "edit" && id > 0)
            {
                Posts p = dal.GetModel<Posts>(this.id);

                //如果修改分类,原分类数量-1,新分类数量+1
                if (p.TypeID != typeintid)
                {
                    //修改原分类-1
                    Terms type = dal.GetModel<Terms>(p.TypeID);
                    // A null Count fails the > 0 test, so the decrement is skipped for null and
                    // zero counts.
                    if (type != null && type.Count > 0 && type.Count != null)
                    {
                        type.Count--;
                        dal.Update<Terms>(type);
                    }
                    p.TypeID = typeintid;
                    // When the new typeintid matches no Terms row, only the post's TypeID changes.
                    Terms newtype = dal.GetModel<Terms>(typeintid);
                    if (newtype != null)
                    {
                        newtype.Count++;
                        dal.Update<Terms>(newtype);
                    }
                    
                }
                p.Title = title;
                p.Summary = summary;
                p.Content = content;
                p.CommentStatus = commentstatus;
                p.Tag = tag;
                // Every save sets Status to 1.
                p.Status = 1;
                p.TopStatus = topStatus;
                p.UpdateDate = DateTime.Now;
                p.TopShow = topshow;
                p.Recommend = recommend;

                dal.Update<Posts>(p);

                // Returns to the page captured in Referrer by ShowInfo when the editor was first
                // opened.
                MessageBox.ShowAndRedirect(this, "修 改 完 成!", this.Referrer.Value);
            }
            else
            {
                Posts p = new Posts();
                p.TypeID = typeintid;
                p.Title = title;
                p.Summary = summary;
                p.Content = content;
                p.CommentStatus = commentstatus;
                p.CommentCount = 0;
                p.ViewCount = 0;
                p.Tag = tag;
                p.Status = 1;
                p.Recommend = recommend;
                p.TopStatus = topStatus;
                p.CreateDate = DateTime.Now;
                p.TopShow = topshow;
                // Only a positive category ID raises that category's Count; 0 leaves all counts
                // unchanged.
                if (typeintid > 0)
                {
                    p.TypeID = typeintid;

                    //数量+1
                    Terms type = dal.GetModel<Terms>(typeintid);
                    if (type != null)
                    {
                        type.Count++;
                        dal.Update<Terms>(type);
                    }
                }
                // The new post's ID from Add becomes the URL fragment, and the query string is
                // dropped from the redirect.
                Response.Redirect(Request.Url.AbsolutePath+"#"+dal.Add<Posts>(p));
            }

#endregion
        }
        /// <summary>
        /// 编辑初始显示内容
        /// </summary>
        private void ShowInfo()
        {
            try
            {
                // With no Referer header UrlReferrer is null; the exception is swallowed and
                // Referrer keeps its previous value.
                Referrer.Value = Request.UrlReferrer.PathAndQuery;
            }
            catch { }

            if (this.id > 0 && action == "edit")
            {
                Posts p = dal.GetModel<Posts>(this.id);
                txtTitle.Text = p.Title;
                txtSummary.Text = p.Summary;
                txtContent.Text = p.Content;
                if (p.CommentStatus == 0)
                {
                    chkCommentStatus.Checked = true;
                }
                // Uses the stored Tag ID list as the IN list and joins the names in the order the
                // query returns them.
                var lstTerms=dal.Where("id in ("+p.Tag+")").GetList<Terms>();
                string tag = string.Empty;
                foreach (var item in lstTerms)
                {
                    if (item != null)
                    {
                        if (string.IsNullOrEmpty(tag))
                            tag = item.Name;
                        else
                            tag = tag + "," + item.Name;
                    }
                }
                txtTag.Text = tag;
                if (p.TopStatus == 1)
                {
                    chkTopStatus.Checked = true;
                }
                if (p.TopShow == true)
                {
                    chkTopShow.Checked = true;
                }
                if (p.Recommend == true)
                {
                    chkRecommend.Checked = true;
                }
                try
                {

                    // FindByValue returns null when the post's category is not in the dropdown;
                    // the resulting exception is ignored and nothing is selected.
                    ddlType.Items.FindByValue(p.TypeID.ToString()).Selected = true;
                }
                catch { }



                btnSave.Text = "编 辑";
            }
        }
        /// <summary>
        /// 删除信息
        /// </summary>
        private void delInfo()
        {
            // checkallid carries the comma-separated IDs of the posts ticked in the list.
            string postIds = PageValidate.Form("checkallid");
            if (!string.IsNullOrEmpty(postIds))
            {
                List<string> ids = new List<string>();
                foreach (string s in postIds.Split(','))
                {
                    int value;
                    // Each part must parse as an integer and is written back from the parsed
                    // value, so "3, x,7" becomes "3,7".
                    if (int.TryParse(s.Trim(), out value))
                        ids.Add(value.ToString());
                }
                if (ids.Count > 0)
                {
                    // Deletes all selected posts with a single statement.
                    dal.From("Posts", "").Where("id in ("+string.Join(",", ids)+")").Delete();
                }
            }
            else
            {
                dal.Delete<Posts>(this.id);
            }
            // Redirects to the bare path so that the delete action is not repeated on reload.
            Response.Redirect(Request.Url.AbsolutePath);
        }

        #region 绑定
        /// <summary>
        /// 绑定类别信息
        /// </summary>
        private void bindType()
        {
            // Type 1 Terms are categories; type 2 Terms are the tags handled in btnSave_Click.
            List<Terms> terms = dal.Where("type=1").GetList<Terms>();
            // When no categories exist, the dropdown keeps whatever items it already had.
            if (terms.Count > 0)
            {
                ddlType.Items.Clear();
                ddlType.Items.Add(new ListItem("无分类", "0"));
                foreach (Terms item in terms)
                {
                    // Each option shows the category name with its post count, for example "News
                    // (3) ", and uses the category ID as its value.
                    ddlType.Items.Add(new ListItem(item.Name+" ("+item.Count+") ", item.ID.ToString()));
                }
            }
        }
        #endregion

    }
}
