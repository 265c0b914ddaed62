<%@ Control Language="C#" AutoEventWireup="true" Inherits="LorroRiaPermissions.ImageRepeater" %>
<div class="thumbs <%= CssClass %>">
<asp:Repeater ID="rptSearchResults" runat="server" OnItemDataBound="rptSearchResults_ItemDataBound">
    <ItemTemplate>
        <div class="thumb">
            <img src='<%# ResolveUrl("~/Download.aspx") + "?thumb=" + (CssClass == "large" ? "2" : "1") + "&id=" + Eval("Id") %>'
                width='<%# CheckWidth((com.rendaria.lorroria.dao.ImageDBG)Container.DataItem, BoxWidth, BoxHeight) %>'
                height='<%# CheckHeight((com.rendaria.lorroria.dao.ImageDBG)Container.DataItem, BoxWidth, BoxHeight) %>'
                alt='<%# Eval("FileName") %>' />
            <div id="contentTitle" runat="server" class="title"></div>
            <div id="statusSmall" runat="server" class="status-small"></div>
            <div id="statusBig" runat="server" class="status-big"></div>
            <div id="previewAnchor" runat="server" class="preview" href='<%# ResolveUrl("~/Download.aspx") + "?preview=1&id=" + Eval("Id") %>' target="_blank">Preview</div>
            <a id="downloadAnchor" runat="server" class="download" href='<%# "javascript:downloadFile(" + Eval("Id") + ");" %>'>Download</a>
            <a id="customMetadataAnchor" runat="server" class="custom" href='<%# ResolveUrl("~/api/custommetadata/") + Eval("Id") %>' target="_blank">Custom metadata</a>
            <div id="changeThumbDiv" runat="server" class="change-thumb">
                Change thumbnail: <input type="file" accept="image/*" onchange='<%# "changeThumb(this, " + Eval("Id") + ");" %>' />
            </div>
        </div>
    </ItemTemplate>
</asp:Repeater>
</div>
<script type="text/javascript">
    // Sends the chosen picture to Thumbnails.asmx/Change as base64 and shows the answer.
    function changeThumb(input, id) {
        var file = input.files[0];
        if (!file) return;
        var reader = new FileReader();
        reader.onload = function () {
            var x = new XMLHttpRequest();
            x.open('POST', '<%= ResolveUrl("~/Thumbnails.asmx/Change") %>', true);
            x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
            x.onload = function () { alert(JSON.parse(x.responseText).d); };
            x.send(JSON.stringify({ id: String(id), type: file.type, data: reader.result.split(',')[1] }));
        };
        reader.readAsDataURL(file);
    }
    // Asks api/video/retry to process the video again, then searches again to show its new status.
    function postVideoRetryRequest(id) {
        var x = new XMLHttpRequest();
        x.open('POST', '<%= ResolveUrl("~/api/video/retry") %>', true);
        x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        x.onload = function () {
            var answer = JSON.parse(x.responseText);
            if (answer.status != 'ok') alert(answer.message);
            __doPostBack('<%= NamingContainer.FindControl("lbSearch").UniqueID %>', '');
        };
        x.send(JSON.stringify({ Id: id }));
    }
</script>
