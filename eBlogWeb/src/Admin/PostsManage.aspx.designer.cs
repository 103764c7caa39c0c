namespace eBlog.Web.Admin
{
	public partial class PostsManage
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm cpform;
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden Referrer;
		protected global::System.Web.UI.WebControls.Panel list;
		protected global::System.Web.UI.WebControls.Repeater RPLIST;
		protected global::System.Web.UI.WebControls.Literal PageNav;
		protected global::System.Web.UI.WebControls.Panel edit;
		protected global::System.Web.UI.WebControls.TextBox txtTitle;
		protected global::System.Web.UI.WebControls.TextBox txtSummary;
		protected global::System.Web.UI.WebControls.TextBox txtContent;
		protected global::System.Web.UI.WebControls.TextBox txtTag;
		protected global::System.Web.UI.WebControls.DropDownList ddlType;
		protected global::System.Web.UI.WebControls.CheckBox chkCommentStatus;
		protected global::System.Web.UI.WebControls.CheckBox chkTopStatus;
		protected global::System.Web.UI.WebControls.CheckBox chkTopShow;
		protected global::System.Web.UI.WebControls.CheckBox chkRecommend;
		protected global::System.Web.UI.WebControls.Button btnSave;
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden ErrCodeStr;
	}
}
