<%@ Page Language="C#" Inherits="eBlog.Web.Admin.ThemeManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>主题管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a></p>
<% eBlog.Entity.SettingInfo setting = eBlog.Service.SettingService.GetSetting(); %>
<p>网站主题:<%= Server.HtmlEncode(setting.Theme) %> 手机主题:<%= Server.HtmlEncode(setting.MobileTheme) %></p>
<form id="form1" runat="server">
<table>
    <% foreach (string dir in System.IO.Directory.GetDirectories(Server.MapPath("../themes"))) { string name = Server.UrlEncode(System.IO.Path.GetFileName(dir)); %>
    <tr>
        <td><%= Server.HtmlEncode(System.IO.Path.GetFileName(dir)) %></td>
        <td><a href="?Operate=save&amp;themename=<%= name %>">设为网站主题</a>
            <a href="?Operate=save&amp;type=mobile&amp;themename=<%= name %>">设为手机主题</a>
            <a href="?Operate=copy&amp;themename=<%= name %>">复制</a>
            <a href="?Operate=delete&amp;themename=<%= name %>">删除</a></td>
    </tr>
    <% } %>
</table>
</form>
</body>
</html>
