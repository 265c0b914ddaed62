<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Account activated</title></head>
<body>
    <h1>Your account is active</h1>
    <p><a href="<%= Url.Content("~/Login.aspx") %>">Sign in</a></p>
</body>
</html>
