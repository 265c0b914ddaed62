<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.MessageBlock" %>
<div id="divMessageBlock" runat="server" class="message">
    <asp:Repeater ID="rptMessages" runat="server">
        <ItemTemplate><div><%# Container.DataItem %></div></ItemTemplate>
    </asp:Repeater>
</div>
