<%@ Page Language="C#" Inherits="System.Web.Mvc.ViewPage" %>
<%@ Import Namespace="System.Web.Mvc.Html" %>
<!DOCTYPE html>
<html>
<head>
    <title>Sign up</title>
    <script type="text/javascript">
        // Live checks of the user name and email through /api/signup/user and /api/signup/email.
        function check(field, api, param) {
            var input = document.getElementById(field), note = document.getElementById(field + "Check");
            var xhr = new XMLHttpRequest();
            xhr.open("GET", "<%= Url.Content("~/api/signup/") %>" + api + "?" + param + "=" + encodeURIComponent(input.value));
            xhr.onload = function () {
                note.innerHTML = xhr.status == 200 ? "OK" : JSON.parse(xhr.responseText).responseStatus.message;
            };
            xhr.send();
        }
    </script>
</head>
<body>
    <h1>Sign up</h1>
    <% if (Model != null) { %><p>Passwords do not match.</p><% } %>
    <%= Html.ValidationSummary() %>
    <form method="post" action="<%= Url.Content("~/Registration") %>">
        Username: <%= Html.TextBox("LogicalId", null, new { onchange = "check('LogicalId', 'user', 'username')" }) %> <span id="LogicalIdCheck"></span><br />
        Full name: <%= Html.TextBox("Name") %><br />
        Email: <%= Html.TextBox("Email", null, new { onchange = "check('Email', 'email', 'email')" }) %> <span id="EmailCheck"></span><br />
        Password: <%= Html.Password("Password") %><br />
        Confirm password: <%= Html.Password("ConfirmPassword") %><br />
        <input type="submit" value="Sign up" />
    </form>
</body>
</html>
