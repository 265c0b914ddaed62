<%@ Page Title="Restore password" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.RestorePassword" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Restore password</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <asp:Label ID="lblLine1" runat="server" Text="Enter the email address of your account; a temporary password will be sent to it." /><br />
    <asp:TextBox ID="txtEmail" runat="server" />
    <asp:LinkButton ID="lbRestore" runat="server" Text="Send" OnClick="lbRestore_Click" />
    <asp:Label ID="lblPasswordSent" runat="server" Text="A temporary password was sent to your email address." Visible="false" /><br />
    <asp:Label ID="lblRestoreError" runat="server" Text="Can't restore the password:" Visible="false" />
    <asp:Label ID="lblRestoreErrorMessage" runat="server" Visible="false" /><br />
    <asp:HyperLink ID="hlLogin" runat="server" NavigateUrl="~/Login.aspx" Text="Sign in" />
</asp:Content>
