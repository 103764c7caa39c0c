<%@ Page Language="C#" Inherits="eBlog.Web.Users.Register" %>
