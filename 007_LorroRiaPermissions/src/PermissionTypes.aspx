<%@ Page Title="Permission types" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.PermissionTypes" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Permission types</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <asp:Label ID="lblErrorMessage" runat="server" EnableViewState="false" />
    Name: <asp:TextBox ID="txtPermissionName" runat="server" />
    Code: <asp:TextBox ID="txtPermissionCode" runat="server" />
    Group: <asp:DropDownList ID="ddlGroups" runat="server" />
    <asp:LinkButton ID="lbtnAddPermission" runat="server" Text="Add" OnClick="lbtnAddPermission_Click" />
    <table>
        <asp:Repeater ID="rptPermissions" runat="server" OnItemCommand="rptPermissions_ItemCommand">
            <ItemTemplate>
                <tr>
                    <td><%# Eval("PermissionCode") %></td>
                    <td><%# Eval("PermissionName") %></td>
                    <td><asp:LinkButton ID="lbtnDelete" runat="server" CommandName="delete" CommandArgument='<%# Eval("Id") %>' Text="Delete" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</asp:Content>
