<%@ Page Title="User" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.EditUser" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:Content ID="titleContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">User</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="maincontent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <uc:MessageList ID="msglMessages" runat="server" />
    <asp:HyperLink ID="hlnSettings" runat="server" NavigateUrl="~/SystemPreferences.aspx" Text="SMTP settings" />
    <h2><asp:Label ID="lblLogin" runat="server" Text="New User" /></h2>
    Username: <asp:TextBox ID="txtLogin" runat="server" /><br />
    Email: <asp:TextBox ID="txtEmail" runat="server" /><br />
    Full name: <asp:TextBox ID="txtName" runat="server" /><br />
    <asp:CheckBox ID="ckbRandomPassword" runat="server" Checked="true" Text="Random password (sent by email)" /><br />
    Password: <asp:TextBox ID="txtPwd" runat="server" TextMode="Password" /><br />
    Repeat password: <asp:TextBox ID="txtRptPwd" runat="server" TextMode="Password" /><br />
    <asp:CheckBox ID="ckbTemporaryPassword" runat="server" Text="Temporary password (must be changed at sign-in)" /><br />
    <asp:RadioButtonList ID="rblIsActive" runat="server">
        <asp:ListItem Value="True" Text="Active" Selected="True" />
        <asp:ListItem Value="False" Text="Blocked" />
    </asp:RadioButtonList>
    Roles: <asp:CheckBoxList ID="ckbListRoles" runat="server" />
    <lr:HtmlBlock ID="hbUploadFolder" runat="server" Visible="false">
        <Content>
            IMAP upload folder: <asp:DropDownList ID="ddlUploadFolder" runat="server"><asp:ListItem Value="0" Text="Default (Inbox)" /></asp:DropDownList>
        </Content>
    </lr:HtmlBlock>
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
</asp:Content>
