<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.Views" %>
<div class="views">
    View (<%= CurrentView.ViewName %>):
    <asp:LinkButton ID="lbWebGalleryView" runat="server" Text="Web Gallery" OnClick="lbWebGalleryView_Click" />
    <asp:LinkButton ID="lbWebMapView" runat="server" Text="Map View" OnClick="lbWebMapView_Click" />
    <asp:LinkButton ID="lbTimeline" runat="server" Text="Timeline" OnClick="lbTimeline_Click" />
    <asp:LinkButton ID="lbWebFlashFlat" runat="server" Text="Flash Flat" OnClick="lbWebFlashFlat_Click" />
    <asp:LinkButton ID="lbWebFlashCurve" runat="server" Text="Flash Curve" OnClick="lbWebFlashCurve_Click" />
    <asp:LinkButton ID="lbBackground" runat="server" Text="Background" OnClick="lbBackground_Click" />
</div>
