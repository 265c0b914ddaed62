<%@ Page Title="Unauthorized" Language="C#" MasterPageFile="~/UserMaster.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.Unauthorized" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Unauthorized</asp:Content>
<asp:Content ID="headerPlaceHolderContent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <h1>Unauthorized</h1>
    <p>You do not have the permission to see this page or file.</p>
</asp:Content>
