<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<!DOCTYPE html>
<html>
<head><title>Invalid activation link</title></head>
<body>
    <h1>Invalid activation link</h1>
    <p>This activation link is not valid or was already used.</p>
</body>
</html>
