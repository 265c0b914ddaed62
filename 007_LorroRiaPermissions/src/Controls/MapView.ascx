<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.Controls.MapView" %>
<div id="map"></div>
<script type="text/javascript">
    var locations = <%= LocationsJson %>;
</script>
