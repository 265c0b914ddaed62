<%@ Page Title="Gallery" Language="C#" MasterPageFile="~/UserMaster.Master" AutoEventWireup="true" Inherits="LorroRiaPermissions.Default" %>
<%@ Register Src="~/Views.ascx" TagName="Views" TagPrefix="uc" %>
<%@ Register Src="~/ImageRepeater.ascx" TagName="ImageRepeater" TagPrefix="uc" %>
<%@ Register Src="~/FlashView.ascx" TagName="FlashView" TagPrefix="uc" %>
<%@ Register Src="~/ProtoTimeline.ascx" TagName="ProtoTimeline" TagPrefix="uc" %>
<%@ Register Src="~/Controls/MapView.ascx" TagName="MapView" TagPrefix="uc" %>
<%@ Register Src="~/Controls/Background.ascx" TagName="Background" TagPrefix="uc" %>
<%@ Register Src="~/AddImages.ascx" TagName="AddImages" TagPrefix="uc" %>
<%@ Register Src="~/MessageList.ascx" TagName="MessageList" TagPrefix="uc" %>
<%@ Register Src="~/VersionInfo.ascx" TagName="VersionInfo" TagPrefix="uc" %>
<asp:Content ID="titlePlaceHolderContent" ContentPlaceHolderID="titlePlaceHolder" runat="server">Gallery</asp:Content>
<asp:Content ID="headercontent" ContentPlaceHolderID="headerPlaceHolder" runat="server">
<script type="text/javascript">
    // Folder tree: each level comes from FolderTree.asmx/GetSubfolders; choosing a folder fills hdnSelectedFolder and searches.
    function callService(method, args, done) {
        var x = new XMLHttpRequest();
        x.open('POST', '<%= ResolveUrl("~/FolderTree.asmx/") %>' + method, true);
        x.setRequestHeader('Content-Type', 'application/json; charset=utf-8');
        x.onload = function () { done(JSON.parse(x.responseText).d); };
        x.send(JSON.stringify(args));
    }
    function loadFolders(ul, root) {
        callService('GetSubfolders', { root: String(root) }, function (folders) {
            ul.innerHTML = '';
            folders.forEach(function (f) {
                var li = document.createElement('li');
                var sub = document.createElement('ul');
                if (f.SubfoldersCount > 0) {
                    var open = document.createElement('a');
                    open.href = '#'; open.textContent = '+ ';
                    open.onclick = function () { loadFolders(sub, f.Id); return false; };
                    li.appendChild(open);
                }
                var a = document.createElement('a');
                a.href = '#'; a.textContent = f.Name;
                a.onclick = function () { selectFolder(f.Id); return false; };
                li.appendChild(a);
                li.appendChild(sub);
                ul.appendChild(li);
            });
        });
    }
    function selectFolder(id) {
        select(id, '', '');
    }
    // Sets: the groups and their sets come from api/virtualsets; a group is chosen as "g<id>", a set as "s<id>".
    // "All" (hdnSelectedDB) searches everything the user may see.
    function select(folder, set, db) {
        document.getElementById('<%= hdnSelectedFolder.ClientID %>').value = folder;
        document.getElementById('<%= hdnSelectedSet.ClientID %>').value = set;
        document.getElementById('<%= hdnSelectedDB.ClientID %>').value = db;
        __doPostBack('<%= lbSearch.UniqueID %>', '');
    }
    function setLink(item) {
        var li = document.createElement('li');
        var a = document.createElement('a');
        a.href = '#'; a.textContent = item.name;
        a.onclick = function () { select('', item.type + item.id, ''); return false; };
        li.appendChild(a);
        return li;
    }
    function loadSets() {
        document.getElementById('setsName').textContent = document.getElementById('<%= hdnSetsName.ClientID %>').value;
        var x = new XMLHttpRequest();
        x.open('GET', '<%= ResolveUrl("~/api/virtualsets") %>', true);
        x.onload = function () {
            JSON.parse(x.responseText).forEach(function (g) {
                var li = setLink(g), sub = document.createElement('ul');
                (g.sets || []).forEach(function (s) { sub.appendChild(setLink(s)); });
                li.appendChild(sub);
                document.getElementById('setList').appendChild(li);
            });
        };
        x.send();
    }
    function addFolder() {
        var parent = document.getElementById('<%= hdnSelectedFolder.ClientID %>').value;
        var name = document.getElementById('newFolderName').value;
        callService('AddFolder', { parent: parent, name: name }, function (answer) {
            if (answer != 'ok') alert(answer);
            loadFolders(document.getElementById('folderTree'), 'root');
        });
    }
    function setRating(value) {
        document.getElementById('<%= hdnRatingSearch.ClientID %>').value = value;
        __doPostBack('<%= lbSearch.UniqueID %>', '');
    }
    function downloadFile(id) {
        document.getElementById('<%= dwnldButtonId.ClientID %>').value = id;
        __doPostBack('<%= lbDownloadFile.UniqueID %>', '');
    }
    window.onload = function () { loadFolders(document.getElementById('folderTree'), 'root'); loadSets(); };
</script>
</asp:Content>
<asp:Content ID="contentPlaceHolderContent" ContentPlaceHolderID="contentPlaceHolder" runat="server">
    <uc:Views ID="viewsSidebar" runat="server" />
    <div class="folders">
        <a href="#" onclick="selectFolder('0'); return false;">All Folders</a>
        <ul id="folderTree"></ul>
    </div>
    <div class="sets">
        <h3 id="setsName"></h3>
        <a href="#" onclick="select('', '', '1'); return false;">All</a>
        <ul id="setList"></ul>
    </div>
    <input type="hidden" id="hdnSelectedFolder" runat="server" />
    <input type="hidden" id="hdnSelectedSet" runat="server" />
    <input type="hidden" id="hdnSelectedDB" runat="server" />
    <input type="hidden" id="hdnSetsName" runat="server" />
    <asp:UpdateProgress ID="prgsTemplate" runat="server" AssociatedUpdatePanelID="upnlRight">
        <ProgressTemplate>Loading...</ProgressTemplate>
    </asp:UpdateProgress>
    <asp:UpdatePanel ID="upnlRight" runat="server">
        <ContentTemplate>
            <div class="search">
                <asp:TextBox ID="txtGlobalSearch" runat="server" />
                <asp:LinkButton ID="lbSearch" runat="server" Text="Search" OnClick="lbSearch_Click" />
                <asp:LinkButton ID="lbClear" runat="server" Text="Clear" OnClick="lbClear_Click" />
                <input type="hidden" id="hdnRatingSearch" runat="server" />
                Minimum rating:
                <a href="#" onclick="setRating(0); return false;">any</a>
                <a href="#" onclick="setRating(1); return false;">1</a>
                <a href="#" onclick="setRating(2); return false;">2</a>
                <a href="#" onclick="setRating(3); return false;">3</a>
                <a href="#" onclick="setRating(4); return false;">4</a>
                <a href="#" onclick="setRating(5); return false;">5</a>
            </div>
            <div class="options">
                <input type="hidden" id="hdnShowSubfoldes" runat="server" />
                <asp:LinkButton ID="lbShowSubfolder" runat="server" Visible="false" Text="Show subfolders" OnClick="lbShowSubfolder_Click" />
                <asp:LinkButton ID="lbHideSubfolder" runat="server" Visible="false" Text="Hide subfolders" OnClick="lbHideSubfolder_Click" />
                <asp:LinkButton ID="lbLargeThumbs" runat="server" Text="Large thumbnails" OnClick="lbLargeThumbs_Click" />
                <asp:LinkButton ID="lbSmallThumbs" runat="server" Text="Small thumbnails" OnClick="lbSmallThumbs_Click" />
                Sort:
                <asp:DropDownList ID="ddlSort" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSort_SelectedIndexChanged">
                    <asp:ListItem Value="1" Text="Date added" />
                    <asp:ListItem Value="2" Text="Date taken" />
                    <asp:ListItem Value="3" Text="File name" />
                    <asp:ListItem Value="4" Text="Relevance" />
                </asp:DropDownList>
                <asp:DropDownList ID="ddlSortOrder" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSortOrder_SelectedIndexChanged">
                    <asp:ListItem Value="1" Text="Ascending" />
                    <asp:ListItem Value="2" Text="Descending" Selected="True" />
                </asp:DropDownList>
                Per page:
                <asp:DropDownList ID="ddlResultsPerPage" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlResultsPerPage_SelectedIndexChanged">
                    <asp:ListItem Value="10" />
                    <asp:ListItem Value="20" Selected="True" />
                    <asp:ListItem Value="50" />
                    <asp:ListItem Value="100" />
                </asp:DropDownList>
                <asp:HyperLink ID="hlPermissions" runat="server" Text="Folder permissions" />
            </div>
            <lr:HtmlBlock ID="hbAddFolder" runat="server">
                <Content>
                    New folder: <input type="text" id="newFolderName" />
                    <a href="#" onclick="addFolder(); return false;">Add folder</a>
                </Content>
            </lr:HtmlBlock>
            <uc:AddImages ID="addImages" runat="server" />
            <uc:MessageList ID="msglMessages" runat="server" />
            <uc:ImageRepeater ID="irptSearchResults" runat="server" />
            <uc:MapView ID="gmap" runat="server" Visible="false" />
            <uc:ProtoTimeline ID="prototime" runat="server" Visible="false" />
            <uc:FlashView ID="flashSearchResults" runat="server" Visible="false" />
            <% if (viewsSidebar.CurrentView.ShowBackground) { %>
            <script type="text/javascript">var imageIds = <%= imageIds ?? "[]" %>;</script>
            <uc:Background ID="background" runat="server" />
            <% } %>
            <div id="divPagingLine" runat="server" visible="false">
                <lr:PagingControl ID="pgnSearchResults" runat="server" PagesInControl="10" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="upnlDownload" runat="server">
        <ContentTemplate>
            <asp:HiddenField ID="dwnldButtonId" runat="server" />
            <asp:LinkButton ID="lbDownloadFile" runat="server" Text="Download" OnClick="lbDownloadFile_Click" />
        </ContentTemplate>
        <Triggers>
            <asp:PostBackTrigger ControlID="lbDownloadFile" />
        </Triggers>
    </asp:UpdatePanel>
    <uc:VersionInfo ID="versionInfo" runat="server" />
</asp:Content>
