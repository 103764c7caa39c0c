/*
 * Admin page that lists, adds, edits and deletes Terms rows of Type 2, treated here as tags.
 * Page_Load checks the admin login and then dispatches on action. btnSave_Click validates the
 * form, then updates or inserts the row. A successful save or delete ends by sending the browser
 * elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using eBlog.Core;
using eBlog.Common;
using eBlog.Entity;
using DBScript;

namespace eBlog.Web.Admin
{
	public partial class TagsManage : PageBase
	{
		IDBBase dal = DBFactory.GetDbProvider();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			PageValidate.CheckAdminLogin(this.Page);//检测后台管理员是否已经登录
			if (!Page.IsPostBack)
			{
				switch (action)
				{
					case "show":
						break;
					case "add":
					case "edit":
						ShowInfo();
						BindList();
						break;
					case "del":
						delInfo();
						break;
					default:
						BindList();
						break;
				}
			}
			else
			{
				// A postback with action del still deletes, so ids posted in the checkallid field
				// are handled.
				if (action == "del")
				{
					delInfo();
				}
			}
		}

		private void BindList()
		{
			int curPage;
			if (!int.TryParse(Request.Params["page"], out curPage)) { curPage = 1; }
			// GetListAndCount returns the page of rows at index 0 and the total row count at index
			// 1; the total drives the pager text.
			ArrayList result = dal.Where("Type=2").OrderBy("DisplayOrder").Page(curPage, PageSize).GetListAndCount<Terms>();
			List<Terms> data = result[0] as List<Terms>;
			dal.Page(curPage, PageSize).GetListAndCount<Terms>();
			ListCount = (int)result[1];
			RPLIST.DataSource = data;
			RPLIST.DataBind();
			PageNav.Text = Pager.PageInfo(ListCount, PageSize, curPage);
		}

		public void btnSave_Click(Object sender, EventArgs e)
		{
			ArrayList ErrorArr = new ArrayList();
			edit.Visible = true;
			if (txtName.Text == "") { ErrorArr.Add("txtName::Name不能为空，请输入字符！"); } 
			if (txtDescription.Text == "") { ErrorArr.Add("txtDescription::Description不能为空，请输入字符！"); } 
			if (!PageValidate.IsNumber(txtDisplayOrder.Text)) { ErrorArr.Add("txtDisplayOrder::DisplayOrder必须输入数字整数！"); } 
			if (ErrorArr.Count > 0)
			{
				string[] errors = (string[])ErrorArr.ToArray(typeof(string));
				string str = String.Join("\\n", errors);
				MessageBox.Show(this.Page, str);
				return;
			}
			string name = txtName.Text;
			string desc = txtDescription.Text;
			int order = int.Parse(txtDisplayOrder.Text);
			int count = 0;
			DateTime createdate = DateTime.Now;
			// Editing needs both action edit and a positive id. Otherwise a new tag is inserted
			// with Count 0 and the current time, and the page reloads with the id returned by Add
			// as the URL fragment.
			if (action == "edit" && id > 0)
			{
				Terms tags = dal.GetModel<Terms>(id);
				tags.Name = name;
				tags.Description = desc;
				tags.DisplayOrder = order;
				tags.Type=2;
				dal.Update<Terms>(tags);
				MessageBox.ShowAndRedirect(this.Page, "修 改 完 成!", Referrer.Value);
			}
			else
			{
				Terms tags = new Terms();
				tags.Name = name;
				tags.Description = desc;
				tags.DisplayOrder = order;
				tags.Count = count;
				tags.Type = 2;
				tags.Createdate = createdate;
				Response.Redirect(Request.Url.AbsolutePath + "#" + dal.Add<Terms>(tags));
			}
		}

		private void ShowInfo()
		{
			try
			{
				// UrlReferrer is null when no referrer header was sent; the empty catch then
				// leaves Referrer as it was.
				Referrer.Value = Request.UrlReferrer.PathAndQuery;
			}
			catch { }
			if (id > 0 && action == "edit")
			{
				Terms model = dal.GetModel<Terms>(id);
				 txtName.Text=model.Name;
				 txtDescription.Text=model.Description;
				 txtDisplayOrder.Text=model.DisplayOrder.ToString();

				btnSave.Text = "编 辑";
			}
		}

		private void delInfo()
		{
			// Parts of checkallid that are not integers are dropped, so "3, x,7" deletes with id
			// in (3,7), and nothing is deleted if no part parses. An empty field deletes the
			// single id instead.
			var ids = PageValidate.Form("checkallid");
            if (!string.IsNullOrEmpty(ids))
            {
				List<string> idList = new List<string>();
				foreach (string part in ids.Split(','))
				{
					int parsed;
					if (int.TryParse(part.Trim(), out parsed)) { idList.Add(parsed.ToString()); }
				}
				if (idList.Count > 0)
				{
					dal.From("Terms", "").Where("id in (" + String.Join(",", idList.ToArray()) + ")").Delete();
				}
            }else
			    dal.Delete<Terms>(id);

			Response.Redirect(Request.Url.AbsolutePath);
		}
	}
}
