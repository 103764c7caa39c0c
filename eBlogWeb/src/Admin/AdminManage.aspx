<%@ Page Language="C#" Inherits="eBlog.Web.Admin.AdminManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>管理员管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a> | <a href="AdminManage.aspx">列表</a> | <a href="AdminManage.aspx?action=add">添加</a></p>
<asp:Panel ID="list" runat="server">
<form method="post" action="AdminManage.aspx?action=del">
<table>
    <tr><th></th><th>登录名</th><th>名称</th><th>角色</th><th>登录次数</th><th>最后登录</th><th></th></tr>
    <asp:Repeater ID="RPLIST" runat="server"><ItemTemplate>
    <tr>
        <td><input type="checkbox" name="checkallid" value="<%# Eval("ID") %>" /></td>
        <td><%# Eval("LoginName") %></td><td><%# Eval("AdminName") %></td><td><%# Eval("RoleID") %></td><td><%# Eval("LoginCount") %></td><td><%# Eval("LastLoginTime") %></td>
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
    <p>登录名:<asp:TextBox ID="txtLoginName" runat="server" /></p>
    <p>名称:<asp:TextBox ID="txtAdminName" runat="server" /></p>
    <p>密码:<asp:TextBox ID="txtPassWord" runat="server" TextMode="Password" /></p>
    <p>角色:<asp:DropDownList ID="selRole_ID" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="btnSave_Click" />
</asp:Panel>
<input type="hidden" id="Referrer" runat="server" />
<input type="hidden" id="ErrCodeStr" runat="server" />
</form>
<script>var err = document.getElementById('ErrCodeStr'); if (err && err.value) alert(err.value.replace(/\\n/g, '\n'));</script>
</body>
</html>
