<%@ Page Title="New password" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.NewPassword" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">New password</asp:Content>
<asp:Content ID="headerPlaceHolderContent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <p>Your password is temporary. Please choose a new one.</p>
    <uc:MessageList ID="msglMessages" runat="server" />
    <p>New password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
    <p>Repeat password: <asp:TextBox ID="txtPasswordRepeat" runat="server" TextMode="Password" /></p>
    <asp:LinkButton ID="lbSavePassword" runat="server" Text="Save password" OnClick="lbSavePassword_Click" />
</asp:Content>
