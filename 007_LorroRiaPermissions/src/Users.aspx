<%@ Page Title="Users" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.Users" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<asp:Content ID="titleContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Users</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="maincontent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <uc:MessageList ID="msglMessages" runat="server" />
    Text: <asp:TextBox ID="txtFilter" runat="server" />
    Role: <asp:TextBox ID="txtRole" runat="server" />
    <asp:Button ID="btnFilter" runat="server" Text="Filter" OnClick="btnFilter_Click" />
    <asp:DropDownList ID="ddlUpdateOptions" runat="server">
        <asp:ListItem Value="delete" Text="Delete" />
        <asp:ListItem Value="activate" Text="Activate" />
        <asp:ListItem Value="block" Text="Block" />
    </asp:DropDownList>
    <asp:Button ID="btnUpdate" runat="server" Text="Apply to selected" OnClick="btnUpdate_Click" />
    <asp:HyperLink ID="lnAddUser" runat="server" NavigateUrl="~/EditUser.aspx" Text="Add user" />
    <table>
        <asp:Repeater ID="rptUsers" runat="server" OnItemCommand="rptUsers_ItemCommand">
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="ckbSelected" runat="server" /></td>
                    <td><%# Eval("LogicalId") %></td>
                    <td><%# Eval("Name") %></td>
                    <td><%# Eval("Email") %></td>
                    <td><%# (bool)Eval("IsActive") ? "active" : "blocked" %></td>
                    <td><asp:LinkButton ID="lbEditUser" runat="server" CommandName="edit" CommandArgument='<%# Eval("Id") %>' Text="Edit" /></td>
                    <td><asp:LinkButton ID="lbDeleteUser" runat="server" CommandName="delete" CommandArgument='<%# Eval("Id") %>' Text="Delete" /></td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
    </table>
</asp:Content>
