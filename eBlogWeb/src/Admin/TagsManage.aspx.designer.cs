namespace eBlog.Web.Admin
{
	public partial class TagsManage
	{
		protected global::System.Web.UI.HtmlControls.HtmlForm cpform;
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden Referrer;
		protected global::System.Web.UI.WebControls.Panel list;
		protected global::System.Web.UI.WebControls.Repeater RPLIST;
		protected global::System.Web.UI.WebControls.Literal PageNav;
		protected global::System.Web.UI.WebControls.Panel edit;
		protected global::System.Web.UI.WebControls.TextBox txtName;
		protected global::System.Web.UI.WebControls.TextBox txtDescription;
		protected global::System.Web.UI.WebControls.TextBox txtDisplayOrder;
		protected global::System.Web.UI.WebControls.Button btnSave;
		protected global::System.Web.UI.HtmlControls.HtmlInputHidden ErrCodeStr;
	}
}
