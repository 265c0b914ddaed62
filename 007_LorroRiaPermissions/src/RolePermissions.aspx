<%@ Page Title="Role permissions" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.RolePermissions" %>
<asp:Content ID="titleContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Role permissions <asp:Label ID="lblRoleName" runat="server" /></asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="maincontent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <h2><asp:Label ID="lblRole" runat="server" /> <asp:Label ID="lblBuiltIn" runat="server" Text="(built-in)" Visible="false" /></h2>
    <div id="lblBuiltInRole" runat="server" visible="false">Permissions of a built-in role cannot be changed.</div>
    Role name: <asp:TextBox ID="txtRoleName" runat="server" />
    <asp:CheckBox ID="ckbDefault" runat="server" Text="Default role for new registrations" />
    <div id="divSelectAll" runat="server"></div>
    <asp:Repeater ID="rptPermissionGroups" runat="server" OnItemDataBound="rptPermissionGroups_ItemDataBound">
        <ItemTemplate>
            <h3><%# Eval("GroupName") %></h3>
            <asp:CheckBoxList ID="ckbListPermissions" runat="server" />
        </ItemTemplate>
    </asp:Repeater>
    <asp:Button ID="btnSaveChanges" runat="server" Text="Save" OnClick="btnSaveChanges_Click" />
</asp:Content>
