<%@ Page Title="System preferences" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.SystemPreferences" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">System preferences</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <uc:MessageList ID="msglMessages" runat="server" />
    <h3>SMTP</h3>
    Relay: <asp:TextBox ID="txtRelay" runat="server" /><br />
    Port: <asp:TextBox ID="txtPort" runat="server" /><br />
    Sender: <asp:TextBox ID="txtSender" runat="server" /><br />
    User: <asp:TextBox ID="txtUser" runat="server" /><br />
    Password: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /><br />
    <asp:Button ID="btnTest" runat="server" Text="Test email" OnClick="btnTest_Click" />
    <h3>IMAP</h3>
    Host: <asp:TextBox ID="txtImapHost" runat="server" /><br />
    User: <asp:TextBox ID="txtImapUser" runat="server" /><br />
    Password: <asp:TextBox ID="txtImapPassword" runat="server" TextMode="Password" /><br />
    <asp:CheckBox ID="ckbImapAcceptUnknown" runat="server" Text="Accept mail from unknown senders" /><br />
    <asp:CheckBox ID="ckbImapUploadFolderPerUser" runat="server" Text="Upload folder per user" /><br />
    Upload folder: <asp:DropDownList ID="ddlFolder" runat="server" /><br />
    <asp:Button ID="btnTestImap" runat="server" Text="Test IMAP" OnClick="btnTestImap_Click" />
    <lr:HtmlBlock ID="hbEmailService" runat="server" Visible="false">
        <Content>
            <div id="divEmailService" runat="server" visible="false">
                The email service is not installed. <asp:Button ID="btnService" runat="server" Text="Install service" OnClick="btnService_Click" />
            </div>
            <div id="divServiceInstalled" runat="server" visible="false">The email service is installed.</div>
        </Content>
    </lr:HtmlBlock>
    <h3>General</h3>
    LorroRia root directory: <asp:TextBox ID="txtDbgRoot" runat="server" /><br />
    <asp:CheckBox ID="ckbFtsBoolean" runat="server" Text="Full-text search in boolean mode" /><br />
    <asp:CheckBox ID="ckbEnableRegistrations" runat="server" Text="Enable registrations" /><br />
    <asp:CheckBox ID="ckbEnableDefaultFolder" runat="server" Text="Create a home folder for registered users" /><br />
    Name for sets: <asp:TextBox ID="txtSetsName" runat="server" /><br />
    Titles: <asp:CheckBox ID="ckbTitlePhotos" runat="server" Text="Photos" />
    <asp:CheckBox ID="ckbTitleAudio" runat="server" Text="Audio" />
    <asp:CheckBox ID="ckbTitleVideo" runat="server" Text="Video" />
    <asp:CheckBox ID="ckbTitlePdf" runat="server" Text="PDF" /><br />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</asp:Content>
