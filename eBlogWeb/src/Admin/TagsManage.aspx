<%@ Page Language="C#" Inherits="eBlog.Web.Admin.TagsManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>标签管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a> | <a href="TagsManage.aspx">列表</a> | <a href="TagsManage.aspx?action=add">添加</a></p>
<asp:Panel ID="list" runat="server">
<form method="post" action="TagsManage.aspx?action=del">
<table>
    <tr><th></th><th>名称</th><th>描述</th><th>排序</th><th>文章数</th><th></th></tr>
    <asp:Repeater ID="RPLIST" runat="server"><ItemTemplate>
    <tr>
        <td><input type="checkbox" name="checkallid" value="<%# Eval("ID") %>" /></td>
        <td><%# Eval("Name") %></td><td><%# Eval("Description") %></td><td><%# Eval("DisplayOrder") %></td><td><%# Eval("Count") %></td>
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
    <p>名称:<asp:TextBox ID="txtName" runat="server" /></p>
    <p>描述:<asp:TextBox ID="txtDescription" runat="server" /></p>
    <p>排序:<asp:TextBox ID="txtDisplayOrder" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="btnSave_Click" />
</asp:Panel>
<input type="hidden" id="Referrer" runat="server" />
<input type="hidden" id="ErrCodeStr" runat="server" />
</form>
<script>var err = document.getElementById('ErrCodeStr'); if (err && err.value) alert(err.value.replace(/\\n/g, '\n'));</script>
</body>
</html>
