<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.MultiFileUpload" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:HiddenField ID="hdnFolderId" runat="server" />
<uc:MessageList ID="msgInfo" runat="server" />
<asp:Label ID="lblFolder" runat="server" />
<asp:FileUpload ID="fuNewFiles" runat="server" multiple="multiple" />
<asp:Button ID="btnAddFiles" runat="server" Text="Add files" OnClick="btnAddFiles_Click" />
<asp:Button ID="btnDone" runat="server" Text="Done" />
<asp:HiddenField ID="hdnSuccess" runat="server" Value="1" Visible="false" />
