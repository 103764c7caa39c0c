<%@ Page Language="C#" Inherits="eBlog.Web.Admin.Index" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台管理</title></head>
<body>
<% string adminId = Request.Cookies["eBlogAdmin"].Values["id"]; %>
<p>欢迎 <asp:Literal ID="AdminName" runat="server" /><%= Server.HtmlEncode(eBlog.Web.Admin.AdminManage.getAdminName(adminId)) %>
 (<%= Server.HtmlEncode(eBlog.Web.Admin.AdminManage.getAdminLoginName(adminId)) %>, 角色 <%= eBlog.Web.Admin.AdminManage.getAdminRoleID(adminId) %>)
 <a href="Login.aspx?action=quit">退出</a></p>
<ul>
    <li><a href="AdminManage.aspx">管理员</a></li>
    <li><a href="PostsManage.aspx">文章</a></li>
    <li><a href="TagsManage.aspx">标签</a></li>
    <li><a href="LinksManage.aspx">友情链接</a></li>
    <li><a href="CommentsManage.aspx">评论</a></li>
    <li><a href="UserManage.aspx">用户</a></li>
    <li><a href="ThemeManage.aspx">主题</a></li>
</ul>
</body>
</html>
