<%@ Page Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.errors.Error404" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Page not found</title></head>
<body>
    <form id="form1" runat="server">
        <h1>Page not found</h1>
        <p>The page or file you asked for does not exist.</p>
    </form>
</body>
</html>
