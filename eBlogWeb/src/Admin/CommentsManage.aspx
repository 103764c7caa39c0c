<%@ Page Language="C#" Inherits="eBlog.Web.Admin.CommentsManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>评论管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a> | <a href="CommentsManage.aspx">列表</a> | <a href="CommentsManage.aspx?action=add">添加</a></p>
<asp:Panel ID="list" runat="server">
<form method="post" action="CommentsManage.aspx?action=del">
<table>
    <tr><th></th><th>文章</th><th>名称</th><th>邮箱</th><th>内容</th><th>时间</th><th>状态</th><th></th></tr>
    <asp:Repeater ID="RPLIST" runat="server"><ItemTemplate>
    <tr>
        <td><input type="checkbox" name="checkallid" value="<%# Eval("ID") %>" /></td>
        <td><%# Eval("TargetID") %></td><td><%# Eval("Name") %></td><td><%# Eval("Email") %></td><td><%# Eval("Content") %></td><td><%# Eval("CreateDate") %></td><td><%# Eval("Staus") %></td>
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
    <p>文章编号:<asp:TextBox ID="txtTargetID" runat="server" /></p>
    <p>上级评论:<asp:TextBox ID="txtParentID" runat="server" /></p>
    <p>用户编号:<asp:TextBox ID="txtUserID" runat="server" /></p>
    <p>名称:<asp:TextBox ID="txtName" runat="server" /></p>
    <p>邮箱:<asp:TextBox ID="txtEmail" runat="server" /></p>
    <p>网址:<asp:TextBox ID="txtSiteUrl" runat="server" /></p>
    <p>内容:<asp:TextBox ID="txtContent" runat="server" /></p>
    <p>IP:<asp:TextBox ID="txtIP" runat="server" /></p>
    <p>时间:<asp:TextBox ID="txtCreateDate" runat="server" /></p>
    <p>状态:<asp:TextBox ID="txtStaus" runat="server" /></p>
    <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="btnSave_Click" />
</asp:Panel>
<asp:Panel ID="show" runat="server" />
<input type="hidden" id="Referrer" runat="server" />
<input type="hidden" id="ErrCodeStr" runat="server" />
</form>
<script>var err = document.getElementById('ErrCodeStr'); if (err && err.value) alert(err.value.replace(/\\n/g, '\n'));</script>
</body>
</html>
