<%@ Page Language="C#" Inherits="eBlog.Web.Admin.Login" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>后台登录</title></head>
<body>
<form id="loginform" runat="server">
    <p>管理员:<input type="text" name="admin_username" /></p>
    <p>密码:<input type="password" name="admin_password" /></p>
    <p>安全码:<input type="password" name="admin_safecode" /></p>
    <asp:Button ID="btnLogin" runat="server" Text="登 录" OnClick="btnLogin_Click" />
</form>
</body>
</html>
