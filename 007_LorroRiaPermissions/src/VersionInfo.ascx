<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.VersionInfo" %>
<div class="version">
    <asp:Label ID="lbVersion" runat="server" />
    <asp:Label ID="lbDbVersion" runat="server" />
</div>
