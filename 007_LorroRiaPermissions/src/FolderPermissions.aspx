<%@ Page Title="Folder permissions" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.FolderPermissions" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Folder permissions</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <h2>Folder: <asp:Label ID="lblFullPath" runat="server" /></h2>
    <asp:Label ID="lblRootFolder" runat="server" Text="This is a root folder: it has its own permissions." Visible="false" />
    <div id="divInheritedPermissions" runat="server">
        <asp:CheckBox ID="ckbInheritPermissions" runat="server" Text="Inherit permissions from" />
        <asp:Label ID="lblInheritedFullPath" runat="server" />
    </div>
    <div id="divRootFolder" runat="server" visible="false">
        <asp:LinkButton ID="lbtnApplyDefaultPermissions" runat="server" Text="Apply default permissions" />
    </div>
    <table>
        <tr>
            <td>
                <asp:Repeater ID="rptRoles" runat="server">
                    <ItemTemplate><div><%# Eval("RoleName") %></div></ItemTemplate>
                </asp:Repeater>
            </td>
            <td>
                <asp:Repeater ID="rptPermissions" runat="server" OnItemDataBound="rptPermissions_ItemDataBound">
                    <ItemTemplate>
                        <div>
                            <asp:HiddenField ID="hdId" runat="server" Value='<%# Eval("Id") %>' />
                            <asp:CheckBoxList ID="ckbListPerm" runat="server" RepeatDirection="Horizontal" RepeatLayout="Flow" />
                        </div>
                    </ItemTemplate>
                </asp:Repeater>
            </td>
        </tr>
    </table>
    <asp:CheckBox ID="ckbApplyToSubfolder" runat="server" Text="Apply to subfolders" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
</asp:Content>
