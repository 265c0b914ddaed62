<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.FlashView" %>
<iframe id="flashView" src="<%= ResolveUrl("~/files/" + PathToFlashControl + "/index.html") %>" width="800" height="600"></iframe>
