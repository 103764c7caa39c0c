<%@ Page Language="C#" Inherits="eBlog.Web.Admin.PostsManage" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>文章管理</title></head>
<body>
<p><a href="Index.aspx">后台首页</a> | <a href="PostsManage.aspx">列表</a> | <a href="PostsManage.aspx?action=add">添加</a></p>
<asp:Panel ID="list" runat="server">
<form method="post" action="PostsManage.aspx?action=del">
<table>
    <tr><th></th><th>标题</th><th>分类</th><th>标签</th><th>置顶</th><th>创建时间</th><th></th></tr>
    <asp:Repeater ID="RPLIST" runat="server"><ItemTemplate>
    <tr>
        <td><input type="checkbox" name="checkallid" value="<%# Eval("ID") %>" /></td>
        <td><%# Eval("Title") %></td><td><%# Eval("TypeID") %></td><td><%# Eval("Tag") %></td><td><%# Eval("TopStatus") %></td><td><%# Eval("CreateDate") %></td>
        <td><a href="?action=settop&amp;id=<%# Eval("ID") %>">置顶</a> <a href="?action=edit&amp;id=<%# Eval("ID") %>">编辑</a> <a href="?action=del&amp;id=<%# Eval("ID") %>">删除</a></td>
    </tr>
    </ItemTemplate></asp:Repeater>
</table>
<input type="submit" value="删除选中" />
</form>
<asp:Literal ID="PageNav" runat="server" />
</asp:Panel>
<form id="cpform" runat="server">
<asp:Panel ID="edit" runat="server">
    <p>标题:<asp:TextBox ID="txtTitle" runat="server" /></p>
    <p>摘要:<asp:TextBox ID="txtSummary" runat="server" /></p>
    <p>内容:<asp:TextBox ID="txtContent" runat="server" /></p>
    <p>标签,逗号隔开:<asp:TextBox ID="txtTag" runat="server" /></p>
    <p>分类:<asp:DropDownList ID="ddlType" runat="server" /></p>
    <p><asp:CheckBox ID="chkCommentStatus" runat="server" Text="评论状态" /></p>
    <p><asp:CheckBox ID="chkTopStatus" runat="server" Text="置顶" /></p>
    <p><asp:CheckBox ID="chkTopShow" runat="server" Text="首页显示" /></p>
    <p><asp:CheckBox ID="chkRecommend" runat="server" Text="推荐" /></p>
    <asp:Button ID="btnSave" runat="server" Text="保 存" OnClick="btnSave_Click" />
</asp:Panel>
<input type="hidden" id="Referrer" runat="server" />
<input type="hidden" id="ErrCodeStr" runat="server" />
</form>
<script>var err = document.getElementById('ErrCodeStr'); if (err && err.value) alert(err.value.replace(/\\n/g, '\n'));</script>
</body>
</html>
