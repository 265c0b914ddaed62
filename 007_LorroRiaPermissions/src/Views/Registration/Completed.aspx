<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Sign up completed</title></head>
<body>
    <h1>Almost done</h1>
    <p>An email with an activation link was sent to your address. Follow the link to activate your account.</p>
</body>
</html>
