<%@ Page Title="Sign in" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.Login" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Sign in</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <asp:Login ID="lgnForm" runat="server" OnAuthenticate="lgnForm_Authenticate" FailureText="Wrong user name or password." />
    <asp:HyperLink ID="lbLostPassword" runat="server" NavigateUrl="~/RestorePassword.aspx" Text="Forgot your password?" />
    <asp:HyperLink ID="lbSignUp" runat="server" NavigateUrl="~/Registration" Text="Sign up" Visible="false" />
</asp:Content>
