<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.AddImages" %>
<asp:HiddenField ID="hdnFolderId" runat="server" />
<div class="add-images">
    <iframe id="addImagesFrame" src="<%= ResolveUrl("~" + IframeSrc) %>" width="600" height="200"></iframe>
</div>
