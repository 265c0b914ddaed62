<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.MessageList" %>
<%@ Register Src="~/MessageBlock.ascx" TagName="MessageBlock" TagPrefix="uc" %>
<uc:MessageBlock ID="msbSuccess" runat="server" CssClass="success" />
<uc:MessageBlock ID="msbWarning" runat="server" CssClass="warning" />
<uc:MessageBlock ID="msbError" runat="server" CssClass="error" />
<uc:MessageBlock ID="msbInfo" runat="server" CssClass="info" />
