<%@ Page Title="Set permissions" Language="C#" MasterPageFile="~/Main.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.SetsPermissions" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Set permissions</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server"></asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <h2><%= setName %> <asp:Label ID="lblSet" runat="server" /> (<asp:Label ID="lblCollection" runat="server" />)</h2>
    <div id="divInheritedPermissions" runat="server" visible="false"></div>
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
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
    <asp:Button ID="btnReset" runat="server" Text="Reset" OnClick="btnReset_Click" />
</asp:Content>
