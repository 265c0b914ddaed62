<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.ProtoTimeline" %>
<div id="timeline"></div>
<script type="text/javascript">
    var timelineData = <%= TimelineJson %>;
</script>
