<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.Controls.Background" %>
<iframe id="backgroundView" src="<%= ResolveUrl("~/Background/Images") %>" width="800" height="600"></iframe>
