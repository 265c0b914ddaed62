<%@ Page Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.Upload" %>
<%@ Register Src="~/MultiFileUpload.ascx" TagName="MultiFileUpload" TagPrefix="uc" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Upload</title></head>
<body>
    <form id="form1" runat="server">
        <uc:MultiFileUpload ID="uplNewFiles" runat="server" />
    </form>
</body>
</html>
