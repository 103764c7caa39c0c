<%@ Page Language="C#" Inherits="eBlog.Web.Admin.UserManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>用户管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a> | <a href="UserManage.aspx">列表</a> | <a href="UserManage.aspx?action=add">添加</a></p>
<asp:Panel ID="list" runat="server">
<form method="post" action="UserManage.aspx?action=del">
<table>
    <tr><th></th><th>登录名</th><th>邮箱</th><th>真实姓名</th><th>注册时间</th><th>启用</th><th></th></tr>
    <asp:Repeater ID="RPLIST" runat="server"><ItemTemplate>
    <tr>
        <td><input type="checkbox" name="checkallid" value="<%# Eval("ID") %>" /></td>
        <td><%# Eval("LoginName") %></td><td><%# Eval("Email") %></td><td><%# Eval("RealName") %></td><td><%# Eval("CreateTime") %></td><td><%# Eval("Enable") %></td>
        <td><a href="?action=edit&amp;id=<%# Eval("ID") %>">编辑</a> <a href="?action=del&amp;id=<%# Eval("ID") %>">删除</a></td>
    </tr>
    </ItemTemplate></asp:Repeater>
</table>
<input type="submit" value="删除选中" />
</form>
<asp:Literal ID="PageNav" runat="server" />
</asp:Panel>
<form id="cpform" runat="server">
<asp:Panel ID="edit" runat="server">
    <p>编号:<asp:Label ID="lblID" runat="server" /></p>
    <p>登录名:<asp:TextBox ID="txtLoginName" runat="server" /></p>
    <p>邮箱:<asp:TextBox ID="txtEmail" runat="server" /></p>
    <p>注册时间:<asp:TextBox ID="txtCreateTime" runat="server" /></p>
    <p>最后登录:<asp:TextBox ID="txtLastLoginTime" runat="server" /></p>
    <p>真实姓名:<asp:TextBox ID="txtRealName" runat="server" /></p>
    <p>地址:<asp:TextBox ID="txtAddress" runat="server" /></p>
    <p>网址:<asp:TextBox ID="txtUrl" runat="server" /></p>
    <p><asp:CheckBox ID="chkEnable" runat="server" Text="启用" /></p>
    <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="btnSave_Click" />
</asp:Panel>
<asp:Panel ID="show" runat="server" />
<input type="hidden" id="Referrer" runat="server" />
<input type="hidden" id="ErrCodeStr" runat="server" />
</form>
<script>var err = document.getElementById('ErrCodeStr'); if (err && err.value) alert(err.value.replace(/\\n/g, '\n'));</script>
</body>
</html>
