/*
 * Searches images by folder, virtual set or whole database, filtered by free text, minimum rating
 * and the current user's permissions, and shows the results in gallery, Flash, map or timeline
 * views. Page_Load maps an optional selectedView string onto the views sidebar, then on the first
 * request restores settings from the query string and cookies and runs Search. Each handler except
 * the download handler ends by calling Search, which rebuilds the NHibernate criteria from the
 * hidden fields and dropdowns every time, binds the result list to every view control and sets
 * paging and messages. Results-per-page, sort and thumbnail-size choices are kept in cookies.
 * lbDownloadFile_Click streams one image after a permission check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NHibernate;
using com.rendaria.lorroria.dao;
using NHibernate.Criterion;
using com.rendaria.lorroria.util;
using System.Web.Script.Serialization;
using LorroRiaPermissions.Controls;
using NHibernate.Transform;
using LorroRiaPermissions;

namespace LorroRiaPermissions
{
    public partial class Default : Page
    {
        /// <summary>
        /// Set at the end of Search to a JSON array of the Ids of the listed images, e.g.
        /// "[12,40,41]".
        /// </summary>
        public string imageIds;
        /// <summary>
        /// Compared in Page_Load against map, gallery, wall, curve, timeline and background; null,
        /// empty or any other value leaves viewsSidebar.CurrentView unchanged.
        /// </summary>
        public string selectedView;
        /// <summary>
        /// Set by Search to true when at least one CustomMetadataDefinition row exists, and passed
        /// to the result repeater.
        /// </summary>
        public bool showCustomFields;
        /// <summary>
        /// Timeline control that Search shows, fills and binds on every run, visible only when the
        /// current view enables the timeline.
        /// </summary>
        public ProtoTimeline prototime;

        /// <summary>
        /// Used only to turn the result Id array into imageIds.
        /// </summary>
        private JavaScriptSerializer serializer = new JavaScriptSerializer();
        /// <summary>
        /// Kept in ViewState so the choice survives postbacks; reads true until one of the
        /// thumbnail methods has stored a value.
        /// </summary>
        public bool LargeThumbs {
            get {
                if (ViewState["thumbSize"] == null)
                    return true;
                return (bool)ViewState["thumbSize"];
            }
            set { ViewState["thumbSize"] = value; }
        }

        /// <summary>
        /// The pager and sidebar handlers are attached before base.OnInit so they are in place
        /// before postback events are raised.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            pgnSearchResults.ButtonClick += new PagingControl.ClickHandler(pgnSearchResults_ButtonClick);
            viewsSidebar.Click += new Views.ClickEventHandler(viewsSidebar_Click);

            base.OnInit(e);
        }
        protected void Page_Load(object sender, EventArgs args)
        {
            // Runs on postbacks too, so a non-empty selectedView sets viewsSidebar.CurrentView
            // again on every request before event handlers call Search.
            if(selectedView != null && !selectedView.Equals("")) {
                if(selectedView.Equals("map")) {
                    viewsSidebar.CurrentView = new View(false, false, true, false, false, false, -1, "Map View");
                }
                if(selectedView.Equals("gallery")) {
                    viewsSidebar.CurrentView = new View(true, false, false, true, false, false, -1, "Web Gallery");
                }
                if(selectedView.Equals("wall")) {
                    // Wall and curve views carry a limit of 100 and a SWF name; views built with
                    // -1 are not limited, since Search applies MaxResults only when it is above 0.
                    viewsSidebar.CurrentView = new View(false, true, false, false, false, false, 100, "Flash Flat", "wall");
                }
                if(selectedView.Equals("curve")) {
                    viewsSidebar.CurrentView = new View(false, true, false, false, false, false, 100, "Flash Curve", "carousel");
                }
                if(selectedView.Equals("timeline")) {
                    viewsSidebar.CurrentView = new View(false, false, false, false, true, false, -1, "Timeline");
                }
                if(selectedView.Equals("background")) {
                    viewsSidebar.CurrentView = new View(false, false, false, false, false, true, -1, "Background");
                }
            }

            // On the first request the controls are filled from the query string and cookies; on
            // postbacks they keep their own posted state.
            if (!IsPostBack)
            {
                // A missing searchQuery leaves the box empty, which turns off text filtering in
                // Search.
                string q = HttpContext.Current.Request["searchQuery"] ?? "";
                txtGlobalSearch.Text = q;

                // Search parses this value and falls back to 0, meaning no rating filter, when it
                // is not a number.
                string minRating = HttpContext.Current.Request["minRating"] ?? "0";
                hdnRatingSearch.Value = minRating;

                // "1" shows subfolders and any other non-empty value hides them; when the
                // parameter is absent neither link is toggled here and Search decides from
                // hdnShowSubfoldes later.
                if (!string.IsNullOrEmpty(HttpContext.Current.Request["showSubfolders"]))
                {
                    hdnShowSubfoldes.Value = (HttpContext.Current.Request["showSubfolders"] == "1") ? "1" : "0";
                    toggleSubfolders(hdnShowSubfoldes.Value.Equals("1"));
                }

                // restore previous values
                if (Request.Cookies["pics_per_page"] != null)
                {
                    ddlResultsPerPage.SelectedValue = Request.Cookies["pics_per_page"].Value;

                }
                if(Request.Cookies["sort_opt"] != null)
                {
                    ddlSort.SelectedValue = Request.Cookies["sort_opt"].Value;

                    // Sort option 4 disables the order dropdown, matching what
                    // ddlSort_SelectedIndexChanged does when that option is picked.
                    if (Request.Cookies["sort_opt"].Value == "4")
                    {
                        ddlSortOrder.Attributes.Add("disabled", "disabled");
                    }
                }
                if(Request.Cookies["sort_order_opt"] != null)
                {
                    ddlSortOrder.SelectedValue = Request.Cookies["sort_order_opt"].Value;
                }

                // Large thumbnails are the starting choice; the cookie can switch to small, and
                // the query string check below then calls one of the two methods again.
                useLargeThumbs();
                if (Request.Cookies["small_thumbnails"] != null)
                {
                    if(Request.Cookies["small_thumbnails"].Value == "true")
                    {
                        useSmallThumbs();
                    }
                }
                // smallThumbs=1 picks small thumbnails and any other or missing value calls
                // useLargeThumbs; since each call rewrites the small_thumbnails cookie and
                // LargeThumbs, this last call decides what is sent back.
                bool userSelectedSmallThumbs = (HttpContext.Current.Request["smallThumbs"] ?? "0") == "1";
                if (userSelectedSmallThumbs)
                {
                    useSmallThumbs();
                }
                else
                {
                    useLargeThumbs();
                }

                // Load returns the settings row stored under this key; NHibernate throws when a
                // proxy for a missing row is first accessed, which here is on reading SetsName.
                ConfigSettings csettings = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
                hdnSetsName.Value = csettings.SetsName;

                // Search returns without querying when no folder, set or database selection is
                // present in the hidden fields.
                Search(sender, args);
            }
        }

        /// <summary>
        /// Keeps the first visible item on screen when the page size changes: 10 per page on page 5
        /// starts at item 41; switching to 20 gives 41 / 20 = 2, plus 1, so page 3, which shows
        /// items 41 to 60.
        /// </summary>
        protected void ddlResultsPerPage_SelectedIndexChanged(object sender, EventArgs args)
        {
            int itemOnFirstPageNumber = pgnSearchResults.ItemsOnPage * (pgnSearchResults.CurrentPage - 1) + 1;
            pgnSearchResults.ItemsOnPage = int.Parse(ddlResultsPerPage.SelectedValue);
            pgnSearchResults.CurrentPage = (itemOnFirstPageNumber / pgnSearchResults.ItemsOnPage) + 1;

            // save ui setting in cookie
            Response.Cookies["pics_per_page"].Value = ddlResultsPerPage.SelectedValue;
            // The cookie lasts 1000 days and is read back in Page_Load on the next first request.
            Response.Cookies["pics_per_page"].Expires = DateTime.Now.AddDays(1000);

            this.Search(sender, args);
        }
        protected void ddlSort_SelectedIndexChanged(object sender, EventArgs args)
        {            
            // save ui setting in cookie
            Response.Cookies["sort_opt"].Value = ddlSort.SelectedValue;
            Response.Cookies["sort_opt"].Expires = DateTime.Now.AddDays(1000);

            // ignore em since random order doesn't depend to it
            if(int.Parse(ddlSort.SelectedValue) == 4)
            {
                // Option 4 adds no ORDER BY in Search and only passes true to the full-text
                // criterion, so the direction has no effect; the dropdown is disabled and forced
                // to "2", and its cookie is written to match.
                ddlSortOrder.Attributes.Add("disabled", "disabled");
                ddlSortOrder.SelectedValue = "2";

                // save ui setting in cookie
                Response.Cookies["sort_order_opt"].Value = "2"; // desc
                Response.Cookies["sort_order_opt"].Expires = DateTime.Now.AddDays(1000);
            }
            else
            {
                ddlSortOrder.Attributes.Remove("disabled");
            }

            this.Search(sender, args);
        }
        protected void ddlSortOrder_SelectedIndexChanged(object sender, EventArgs args)
        {
            // save ui setting in cookie
            Response.Cookies["sort_order_opt"].Value = ddlSortOrder.SelectedValue;
            Response.Cookies["sort_order_opt"].Expires = DateTime.Now.AddDays(1000);

            this.Search(sender, args);
        }

        /// <summary>
        /// Rebuilds the whole query from control state on every call, so the order of handler
        /// updates before it does not matter; results go to every view control, and paging, counts
        /// and messages are recomputed.
        /// </summary>
        private void Search(object sender, EventArgs args)
        {
            // These controls stay hidden unless the checks below find the matching folder or root
            // permission for the current selection.
            this.addImages.Visible = false;
            this.hlPermissions.Visible = false;
            this.hbAddFolder.Visible = false;
            // Any exception in the search is shown as its message and stack trace in msglMessages
            // instead of failing the request.
            try
            {
                int minRating;
                try
                {
                    minRating = int.Parse(hdnRatingSearch.Value);
                }
                catch (FormatException)
                {
                    minRating = 0;
                }

                // The page size is read from the dropdown on each run, before the early return, so
                // the pager always matches the dropdown.
                pgnSearchResults.ItemsOnPage = int.Parse(ddlResultsPerPage.SelectedValue);

                // Nothing is selected yet, so no query runs and the result controls keep whatever
                // they were bound to before.
                if (this.hdnSelectedFolder.Value.Equals("") && this.hdnSelectedSet.Value.Equals("") && this.hdnSelectedDB.Value.Equals(""))
                    return;

                string selecteFolderId = this.hdnSelectedFolder.Value;
                // The folder id is copied into the addImages control's hidden field, including
                // "root", "0" or an empty value.
                addImages.hdnFolderId.Value = selecteFolderId;
                int sortOption = int.Parse(ddlSort.SelectedValue);
                int sortOrder  = int.Parse(ddlSortOrder.SelectedValue);

                DateTime startTime = DateTime.Now;

                // The user's roles are needed only by the permission subqueries used for users who
                // are not SuperAdmin.
                List<Role> roles = WebUserContext.CurrentUser.UserRoles.Select((x) => x.Role).ToList();
                // whereCriterion collects ANDed filters; globalQueryCriteria stays null unless a
                // non-boolean text search is entered.
                Junction whereCriterion = Restrictions.Conjunction();
                Junction globalQueryCriteria = null;

                // FutureValue followed by Value runs the row count at once.
                ICriteria criterionCheckCustomFields = NHibernateManager.FluentSession.CreateCriteria<CustomMetadataDefinition>().SetProjection(Projections.RowCount());
                int customFields = criterionCheckCustomFields.FutureValue<int>().Value;
                showCustomFields = customFields > 0;

                // imagesQuery and criterionCount receive the same aliases and filters below; only
                // criterionCount, which also joins FullTextSearch as fts for the fts.Text
                // criterion, is listed and counted, through finalQueryCriterea.
                ICriteria imagesQuery = NHibernateManager.FluentSession.CreateCriteria<ImageDBG>("i")
                    .CreateAlias("ImageKeywords", "ik").
                    CreateAlias("ImageAttributes", "ia").
                    CreateAlias("ImageGPS", "igps")
                    .CreateAlias("ImageIPTC", "iptc");

                // different form of query based on the 'Sort By' option
                ICriteria criterionCount = NHibernateManager.FluentSession.CreateCriteria<ImageDBG>("i")
                     .CreateAlias("ImageKeywords", "ik").
                     CreateAlias("ImageAttributes", "ia").
                     CreateAlias("ImageGPS", "igps")
                     .CreateAlias("ImageIPTC", "iptc")
                     .CreateAlias("FullTextSearch", "fts");

                // Both ImageLog and ImageInfo are always joined; only the alias changes, so that
                // sort 1 orders by sorttable.AddedToLorroRia on ImageLog and sort 2 by
                // sorttable.DateTaken on ImageInfo.
                switch (sortOption)
                {
                    case 1:
                        imagesQuery
                            .CreateAlias("ImageLog", "sorttable")
                            .CreateAlias("ImageInfo", "ii");

                        criterionCount
                            .CreateAlias("ImageLog", "sorttable")
                            .CreateAlias("ImageInfo", "ii");
                        break;
                    case 2:
                        imagesQuery
                            .CreateAlias("ImageLog", "il")
                            .CreateAlias("ImageInfo", "sorttable");

                        criterionCount
                            .CreateAlias("ImageLog", "il")
                            .CreateAlias("ImageInfo", "sorttable");
                        break;
                    default:
                        imagesQuery
                            .CreateAlias("ImageLog", "il")
                            .CreateAlias("ImageInfo", "ii");

                        criterionCount
                            .CreateAlias("ImageLog", "il")
                            .CreateAlias("ImageInfo", "ii");
                        break;
                }

                // With boolean full-text mode off, text matches by LIKE on several fields or by
                // full text; with it on, only the full-text criterion is added, further down after
                // paging.
                bool isBooleanFullTextMode = ((ConfigSettings)Application["config_settings"]).FtsBooleanMode;
                if (!string.IsNullOrEmpty(txtGlobalSearch.Text) && !isBooleanFullTextMode)
                {
                    // A match in any one field is enough, e.g. "beach" found only in ik.Keywords
                    // still keeps the image.
                    globalQueryCriteria = Restrictions.Disjunction();
                    string s = txtGlobalSearch.Text.Trim();
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ImageLocation", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ik.Keywords", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ik.Notes", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ia.Subject", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ia.Author", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ia.Title", s, MatchMode.Anywhere));
                    globalQueryCriteria = globalQueryCriteria.Add(Restrictions.Like("ia.Description", s, MatchMode.Anywhere));

                    // The last flag is true for sort option 4, the option for which Search adds no
                    // ORDER BY.
                    ICriterion fullTextCriteria = new FullTextSearchCriterion("fts.Text", s, isBooleanFullTextMode, sortOption == 4);
                    globalQueryCriteria = globalQueryCriteria.Add(fullTextCriteria);
                }

                // "root" and "0" both mean the top level; only a real folder id applies a path
                // filter and permission checks.
                if (!string.IsNullOrEmpty(selecteFolderId) && selecteFolderId != "root" && selecteFolderId != "0")
                {
                    // When either link is shown its state is written to the hidden field; when
                    // both were hidden, as after a root selection, the hidden field restores them.
                    if(lbHideSubfolder.Visible || lbShowSubfolder.Visible) {
                        hdnShowSubfoldes.Value = lbHideSubfolder.Visible ? "1" : "0";
                    }
                    else {
                        toggleSubfolders(hdnShowSubfoldes.Value.Equals("1"));
                    }

                    // A non-numeric id makes Int32.Parse throw, which the outer catch reports.
                    Folder selectedFolder = NHibernateManager.FluentSession.Load<Folder>(Int32.Parse(selecteFolderId));
                    // Upload and add-folder controls need folder.webUpload, and the permissions
                    // link needs folder.setPermissions, each checked on this folder.
                    if (WebUserContext.IsAllowedTo(selectedFolder.Id, "folder.webUpload"))
                    {
                        addImages.Visible = true;
                        hbAddFolder.Visible = true;
                    }
                    if(WebUserContext.IsAllowedTo(selectedFolder.Id, "folder.setPermissions"))
                    {
                        hlPermissions.Visible = true;
                        hlPermissions.NavigateUrl = "~/FolderPermissions.aspx?folder=" + selectedFolder.Id;
                        hlPermissions.Target = "_self";
                    }

                    // The folder's full path, passed through EnsureBackslash and EscapeForLike, is
                    // matched as a prefix of ImageLocation, so images in subfolders match too;
                    // when subfolders are hidden the Folder equality below keeps only direct
                    // children.
                    whereCriterion = whereCriterion.Add(Restrictions.Like("ImageLocation", MysqlUtil.EscapeForLike(FileUtils.EnsureBackslash(selectedFolder.FullPath)), MatchMode.Start));
                    if (!lbHideSubfolder.Visible)
                    {
                        whereCriterion = whereCriterion.Add(Restrictions.Eq("Folder", selectedFolder));
                    }
                }
                else
                {
                    // With no real folder both subfolder links are hidden; at the root the
                    // add-folder block needs import.addRootFolders.
                    lbHideSubfolder.Visible = false;
                    lbShowSubfolder.Visible = false;
                    if ((selecteFolderId == "root" || selecteFolderId == "0") && WebUserContext.IsAllowedTo("import.addRootFolders"))
                    {
                        this.hbAddFolder.Visible = true;
                    }
                }

                if (!string.IsNullOrEmpty(this.hdnSelectedSet.Value))
                {
                    // hide for sets the add folder section
                    this.hbAddFolder.Visible = false;
                    // The first character marks the kind and the rest is the id: "g7" selects set
                    // group 7, while any other first character, as in "s12", selects set 12.
                    string virtualSetId = this.hdnSelectedSet.Value.Substring(1);

                    bool showGroup = hdnSelectedSet.Value.StartsWith("g");
                    // An empty id or "0" after the marker adds no set filter.
                    if (!string.IsNullOrEmpty(virtualSetId) && virtualSetId != "0")
                    {
                        imagesQuery.CreateAlias("VirtualSets", "ivs");
                        criterionCount.CreateAlias("VirtualSets", "ivs");

                        if (showGroup)
                        {
                            hlPermissions.Visible = false;

                            VirtualSetsGroup virtualSetsGroup = NHibernateManager.FluentSession.Load<VirtualSetsGroup>(int.Parse(virtualSetId));
                            // An image matches when it belongs to any set of the group; the
                            // permissions link is hidden for groups.
                            Junction innerwhereCriterion = Restrictions.Disjunction();
                            foreach (VirtualSet virtualSet in virtualSetsGroup.Sets)
                            {
                                innerwhereCriterion.Add(Restrictions.Eq("ivs.Id", virtualSet.Id));
                            }

                            whereCriterion.Add(innerwhereCriterion);

                        }
                        else
                        {
                            // A single set shows the set permissions link pointing at this set id.
                            hlPermissions.Visible = true;
                            hlPermissions.NavigateUrl = "~/SetsPermissions.aspx?set=" + virtualSetId;
                            hlPermissions.Target = "_self";

                            whereCriterion.Add(Restrictions.Eq("ivs.Id", int.Parse(virtualSetId)));
                        }
                    }
                }

                /* filter by rating */
                if (minRating > 0)
                {
                    // Rating is stored as the IPTC Urgency value: minRating 3 keeps images with
                    // Urgency 3 or more.
                    whereCriterion = whereCriterion.Add(Restrictions.Ge("iptc.Urgency", minRating));
                }
                
                /* filter by permissions */
                if (HttpContext.Current.User.IsInRole("SuperAdmin")) {
                    // SuperAdmin skips permission checks; with a set selected it still requires
                    // that the image belongs to some virtual set.
                    if (!string.IsNullOrEmpty(this.hdnSelectedSet.Value))
                    {
                        DetachedCriteria setsForAdmin = DetachedCriteria.For<VirtualSet>("s")
                            .CreateAlias("s.Images", "vsi")
                            .Add(Restrictions.EqProperty("vsi.Id", "i.Id"));

                        whereCriterion.Add(Subqueries.Exists(setsForAdmin.SetProjection(Projections.Property("Id"))));
                    }
                }
                else
                {
                    // Correlated on i.Folder.Id: true when the image's folder grants the
                    // view-folder permission to any of the user's roles.
                    DetachedCriteria foldersForUser = DetachedCriteria.For<Folder>("f")
                        .CreateAlias("f.PermissionsFolder", "pf").CreateAlias("pf.Permissions", "p").CreateAlias("p.RolesWithPermission", "rp")
                        .Add(Expression.In("rp.Role", roles))
                        .Add(Expression.Eq("p.FolderPermission", WebUserContext.ViewFolderPermission))
                        .Add(Expression.EqProperty("f.Id", "i.Folder.Id"));

                    // Correlated on i.Id: true when a set containing the image grants the view-set
                    // permission to any of the user's roles.
                    DetachedCriteria setsForUser = DetachedCriteria.For<VirtualSet>("s")
                        .CreateAlias("s.Images", "vsi")
                        .CreateAlias("s.Permissions", "vsp").CreateAlias("vsp.RolesWithPermission", "vrp")
                        .Add(Expression.In("vrp.Role", roles))
                        .Add(Expression.Eq("vsp.FolderPermission", WebUserContext.ViewSetPermission))
                        .Add(Expression.EqProperty("vsi.Id", "i.Id"));

                    // The database selection accepts access through either a folder or a set; a
                    // folder or set selection accepts only its own kind. The database check comes
                    // first, so it wins when several hidden fields are filled.
                    Junction disjunction = Restrictions.Disjunction();
                    if (!string.IsNullOrEmpty(this.hdnSelectedDB.Value))
                    {
                        disjunction.Add(Subqueries.Exists(foldersForUser.SetProjection(Projections.Property("Id"))));
                        disjunction.Add(Subqueries.Exists(setsForUser.SetProjection(Projections.Property("Id"))));
                    }
                    else if (!string.IsNullOrEmpty(this.hdnSelectedFolder.Value))
                    {
                        disjunction.Add(Subqueries.Exists(foldersForUser.SetProjection(Projections.Property("Id"))));
                    }
                    else if (!string.IsNullOrEmpty(this.hdnSelectedSet.Value))
                    {
                        disjunction.Add(Subqueries.Exists(setsForUser.SetProjection(Projections.Property("Id"))));
                    }

                    // At least one of the three hidden fields is filled here, since the early
                    // return above handled the case where all are empty.
                    whereCriterion.Add(disjunction);
                }

                if (whereCriterion != null)
                {
                    imagesQuery = imagesQuery.Add(whereCriterion);
                    criterionCount = criterionCount.Add(whereCriterion);
                }

                if (globalQueryCriteria != null)
                {
                    imagesQuery = imagesQuery.Add(globalQueryCriteria);
                    criterionCount = criterionCount.Add(globalQueryCriteria);
                }

                // finalQueryCriterea is the same criteria object as criterionCount, so everything
                // added below also changes the count query run later.
                ICriteria finalQueryCriterea = criterionCount;
                if(viewsSidebar.CurrentView.ShowGalleryView && sortOption != 3) {
                    // Paging in SQL applies to the gallery view unless sorting by file name: page
                    // 3 with 20 per page gives first result 40 and at most 20 rows.
                    finalQueryCriterea = finalQueryCriterea.SetFirstResult((pgnSearchResults.CurrentPage - 1) * pgnSearchResults.ItemsOnPage)
                    .SetMaxResults(pgnSearchResults.ItemsOnPage);        
                }

                // A view limit replaces the page size as the maximum, e.g. 100 for the wall and
                // curve views.
                if(viewsSidebar.CurrentView.MaxResults > 0) {
                    finalQueryCriterea = finalQueryCriterea.SetMaxResults(viewsSidebar.CurrentView.MaxResults);
                }

                // In boolean mode the full-text criterion is added only here, because the LIKE
                // block above was skipped.
                if (isBooleanFullTextMode) {
                    string s2 = txtGlobalSearch.Text.Trim();
                    if(!string.IsNullOrEmpty(s2)) {                        
                        ICriterion fullTextCriteria = new FullTextSearchCriterion("fts.Text", s2, isBooleanFullTextMode, sortOption == 4);
                        finalQueryCriterea = finalQueryCriterea.Add(fullTextCriteria);
                    }
                }
                
                // Only sorts 1 and 2 order in SQL; sort 3 is ordered in memory below and sort 4
                // gets no order.
                string columnForOrdering = "";
                switch (sortOption)
                {
                    case 1:
                        columnForOrdering = "sorttable.AddedToLorroRia";
                        break;
                    case 2:
                        columnForOrdering = "sorttable.DateTaken";
                        break;
                }

                // Order 1 is ascending; any other value, including the "2" forced for sort 4, is
                // descending.
                if (columnForOrdering != "") {
                    Order orderDirection = null;
                    if (sortOrder == 1)
                        orderDirection = Order.Asc(columnForOrdering);
                    else
                        orderDirection = Order.Desc(columnForOrdering);

                    finalQueryCriterea.AddOrder(orderDirection); 
                }    

                // The query runs here, with any paging, view limit and order already set.
                IList<ImageDBG> collectionImages = finalQueryCriterea
                                                .List<ImageDBG>(); 

                // File-name sorting happens in memory after any view limit was applied in SQL,
                // then the gallery page is cut out: page 2 with 20 per page skips 20 and takes 20.
                if(sortOption == 3) {
                    if(sortOrder == 1) {
                        collectionImages = collectionImages.OrderBy((x) => x.FileName).ToList();
                    }
                    else {
                        collectionImages = collectionImages.OrderByDescending((x) => x.FileName).ToList();
                    }

                    if(viewsSidebar.CurrentView.ShowGalleryView) {
                        collectionImages = collectionImages
                            .Skip((pgnSearchResults.CurrentPage - 1) * pgnSearchResults.ItemsOnPage)
                            .Take(pgnSearchResults.ItemsOnPage).ToList();
                    }
                }

                // The warning names the folder path when a real folder is selected.
                if (collectionImages.Count == 0)
                {
                    if (!string.IsNullOrEmpty(selecteFolderId) && selecteFolderId != "root" && selecteFolderId != "0")
                    {
                        Folder selectedFolder = NHibernateManager.FluentSession.Load<Folder>(Int32.Parse(selecteFolderId));
                        msglMessages.Warnings.Add("Your search returned no results under '" + selectedFolder.FullPath + "' folder");
                    }
                    else
                    {
                        msglMessages.Warnings.Add("Your search returned no results");
                    }
                }

                // The repeater is bound on every run but shown only in the gallery view.
                this.irptSearchResults.Visible = viewsSidebar.CurrentView.ShowGalleryView;
                this.irptSearchResults.Repeater.DataSource = collectionImages;
                this.irptSearchResults.showCustomMetadata = showCustomFields;
                this.irptSearchResults.Repeater.DataBind();
               
                // Unlike the other views, the Flash control is only shown and bound when the
                // current view enables it.
                if(viewsSidebar.CurrentView.ShowFlashView) {
                    flashSearchResults.Visible = viewsSidebar.CurrentView.ShowFlashView;
                    flashSearchResults.SwfName = viewsSidebar.CurrentView.SwfName;
                    flashSearchResults.Images = collectionImages;
                    flashSearchResults.DataBind();
                }
                
                // The map is always bound, with visibility from the view; above 200 images a
                // slow-display warning is added.
                gmap.Visible = viewsSidebar.CurrentView.ShowMapView;
                gmap.Images = collectionImages;
                gmap.DataBind();
                if(viewsSidebar.CurrentView.ShowMapView && collectionImages.Count > 200) {
                    msglMessages.Warnings.Add(
                           "Too large result set can cause slow display.\n                                                     Please consider going to a smaller folder or performing a search to reduce result set.");
                }

                // Same pattern as the map: always bound, visible only with the timeline enabled,
                // warning above 200 images.
                prototime.Visible = viewsSidebar.CurrentView.TimelineEnabled;
                prototime.Images = collectionImages;
                prototime.DataBind();
                if(viewsSidebar.CurrentView.TimelineEnabled && collectionImages.Count > 200) {
                    msglMessages.Warnings.Add(
                           "Too large result set can cause slow display.\n                                                     Please consider going to a smaller folder or performing a search to reduce result set.");
                }
                
                int[] jsonarr = collectionImages.Select(x => x.Id).ToArray();
                imageIds = serializer.Serialize(jsonarr);

                // Turns the same criteria into a row count and resets the first result to 0; this
                // must follow the List call because it changes the criteria in place.
                int imageCount = finalQueryCriterea.SetProjection(Projections.RowCount()).SetFirstResult(0).FutureValue<int>().Value;
                pgnSearchResults.ItemsCount = imageCount;

                DateTime endTime = DateTime.Now;
                // E.g. "57 images found in 0.42s."; views with a limit above -1 also add "First
                // 100 images displayed.", and an empty result adds no info line.
                if (imageCount > 1)
                {
                    string line = imageCount.ToString() + " images found in " + endTime.Subtract(startTime).TotalSeconds.ToString("0.00") + "s.";
                    if (viewsSidebar.CurrentView.MaxResults > -1)
                    {
                        line += " First " + viewsSidebar.CurrentView.MaxResults + " images displayed.";
                    }
                    msglMessages.Info.Add(line);
                }
                else if (imageCount == 1)
                {
                    msglMessages.Info.Add("1 result returned in " + endTime.Subtract(startTime).TotalSeconds.ToString("0.00") + "s");
                }

                // The pager and its line appear only when the count exceeds one page and the view
                // enables paging; ReCreateControl then rebuilds the pager with the new count.
                divPagingLine.Visible = pgnSearchResults.ItemsCount > pgnSearchResults.ItemsOnPage && viewsSidebar.CurrentView.PagingEnabled;
                pgnSearchResults.Visible = pgnSearchResults.ItemsCount > pgnSearchResults.ItemsOnPage && viewsSidebar.CurrentView.PagingEnabled;
                pgnSearchResults.ReCreateControl();

                // Both subfolder links were hidden for a root selection above, so this warning
                // appears whenever the root is selected.
                if ((selecteFolderId == "root" || selecteFolderId == "0") && !lbHideSubfolder.Visible)
                {
                    msglMessages.Warnings.Add("Hide Subfolders option ignored because root level folder selected!");
                }
            }
            catch (Exception exp)
            {
                // The stack trace is shown to the user along with the message.
                msglMessages.Errors.Add(exp.Message);
                msglMessages.Errors.Add(exp.StackTrace);
            }
        }

        public virtual void lbSearch_Click(object sender, EventArgs args)
        {
            this.pgnSearchResults.CurrentPage = 0;
            this.Search(sender, args);
        }
        private void pgnSearchResults_ButtonClick(object sender, ClickEventArgs e)
        {            
            this.Search(sender, e);
        }

        /// <summary>
        /// Only the text is cleared; folder, set, rating, sort and view choices stay as they are.
        /// </summary>
        public virtual void lbClear_Click(object sender, EventArgs args)
        {
            this.txtGlobalSearch.Text = string.Empty;
            this.Search(sender, args);
        }
        /// <summary>
        /// Exactly one of the two links is shown; a visible Hide link means subfolders are
        /// included, since Search adds the Folder equality only when it is not visible.
        /// </summary>
        private void toggleSubfolders(Boolean show) {
            if(show) {
                lbHideSubfolder.Visible = true;
                lbShowSubfolder.Visible = false;
            }
            else {
                lbShowSubfolder.Visible = true;
                lbHideSubfolder.Visible = false;
            }
        }
        public virtual void lbShowSubfolder_Click(object sender, EventArgs args)
        {
            toggleSubfolders(true);
            this.Search(sender, args);
        }
        public virtual void lbHideSubfolder_Click(object sender, EventArgs args)
        {
            toggleSubfolders(false);
            this.Search(sender, args);
        }

        /// <summary>
        /// The sidebar has already changed its view before this runs, and Search reads
        /// viewsSidebar.CurrentView to pick which controls to show.
        /// </summary>
        public virtual void viewsSidebar_Click(object sender, EventArgs args)
        {
            this.Search(sender, args);
        }

        #region thumbnails
        // if selected small/large thumbs then ignore ui size cookie
        public virtual void lbLargeThumbs_Click(object sender, EventArgs args)
        {
            useLargeThumbs();
            this.Search(sender, args);
        }
        public virtual void lbSmallThumbs_Click(object sender, EventArgs args)
        {
            useSmallThumbs();
            this.Search(sender, args);
        }

        /// <summary>
        /// Large boxes are 190 by 150 with CSS class "large"; each call also writes the cookie as
        /// "false" for 1000 days.
        /// </summary>
        private void useLargeThumbs()
        {
            LargeThumbs = true;
            lbLargeThumbs.Visible = false;
            lbSmallThumbs.Visible = true;
            this.irptSearchResults.BoxWidth = 190;
            this.irptSearchResults.BoxHeight = 150;
            this.irptSearchResults.CssClass = "large";
            // update UI setting cookie
            Response.Cookies["small_thumbnails"].Value = "false";
            Response.Cookies["small_thumbnails"].Expires = DateTime.Now.AddDays(1000);
        }
        /// <summary>
        /// Small boxes are half size, 95 by 75 with CSS class "small"; each call writes the cookie
        /// as "true".
        /// </summary>
        private void useSmallThumbs()
        {
            LargeThumbs = false;
            lbLargeThumbs.Visible = true;
            lbSmallThumbs.Visible = false;
            this.irptSearchResults.BoxWidth = 95;
            this.irptSearchResults.BoxHeight = 75;
            this.irptSearchResults.CssClass = "small";
            // update ui setting cookie
            Response.Cookies["small_thumbnails"].Value = "true";
            Response.Cookies["small_thumbnails"].Expires = DateTime.Now.AddDays(1000);
        }
        #endregion

        /* download file endpoint */
        public void lbDownloadFile_Click(object sender, EventArgs e)
        {
            // actual downloading part of the service            
            int fileID = int.Parse(this.dwnldButtonId.Value);            
            ImageDBG fileSelected = NHibernateManager.FluentSession.Get<ImageDBG>(fileID);
            // The download is allowed when the AllowUnauthorizedDownloads app setting is "true" in
            // any letter case, when the user has folder.download on the image's folder, or when a
            // set gives set.images.download for this image; otherwise a 403 is set and the
            // unauthorized page is shown.
            if (!"true".Equals(System.Configuration.ConfigurationManager.AppSettings["AllowUnauthorizedDownloads"], StringComparison.OrdinalIgnoreCase)
                && !WebUserContext.IsAllowedTo(fileSelected.Folder.Id, "folder.download") && !WebUserContext.IsAllowedViaSets(fileSelected, "set.images.download"))
            {
                Response.StatusCode = 403;
                Server.Transfer("~/Unauthorized.aspx");
                return;
            }

            // MapPath resolves this path from the site root, not from the page's folder.
            string tempPath = HttpContext.Current.Server.MapPath("/files/tempDownload");

            // GetDownloadFileName returns the path of the file to send, using the temp folder;
            // null or empty leads to the 404 branch.
            string encodedFile = FileUtils.GetPlatformFileUtils().GetDownloadFileName(fileSelected.ImageLocation, fileSelected.ImageLog.LastFileModification, fileSelected.FileName, tempPath);
            if (encodedFile != null && !encodedFile.Equals(""))
            {
                Response.Clear();
                // The name comes from the image record, while length and MIME type come from the
                // file actually sent, with application/octet-stream when the extension is unknown.
                Response.AddHeader("Content-Disposition", "attachment; filename=" + fileSelected.FileName);
                FileInfo tmpFileInfo = new FileInfo(encodedFile);
                Response.AddHeader("Content-Length", tmpFileInfo.Length.ToString());
                Response.ContentType = MimeType.Get(tmpFileInfo.Extension, "application/octet-stream");
                Response.Flush();
                Response.WriteFile(encodedFile);
                Response.Flush();
                Response.Close();
                Response.End();
            }
            else
            {
                // Clears anything buffered and ends the response with a plain 404 message.
                Response.Clear();
                Response.StatusCode = 404;
                Response.Write("File not found");
                Response.Close();
                Response.End();
            }
        }
    }
}
