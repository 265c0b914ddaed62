<%@ Page Title="Roles" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.Roles" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:Content ID="titleContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Roles</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="maincontent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <uc:MessageList ID="msglMessages" runat="server" />
    Role name: <asp:TextBox ID="txtRoleName" runat="server" />
    <asp:CheckBox ID="ckbDefault" runat="server" Text="Default role for new registrations" Visible="false" />
    <asp:LinkButton ID="lbAddRole" runat="server" Text="Add role" OnClick="lbAddRole_Click" />
    <a href="PermissionTypes.aspx">Permission types</a>
    <a href="FolderPermissionTypes.aspx">Folder permission types</a>
    <table>
        <asp:Repeater ID="rptRoles" runat="server" OnItemCommand="rptRoles_ItemCommand">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("RoleName") %></td>
                    <td><%# (bool)Eval("IsDefault") ? "default" : "" %></td>
                    <td><asp:LinkButton ID="lbEditPermissions" runat="server" CommandName="permissions" CommandArgument='<%# Eval("Id") %>' Text="Permissions" /></td>
                    <td><asp:LinkButton ID="lbDeleteRole" runat="server" CommandName="delete" CommandArgument='<%# Eval("Id") %>' Text="Delete" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</asp:Content>
