using LorroRiaPermissions.Controls;

namespace LorroRiaPermissions
{
    public partial class Default
    {
        protected global::System.Web.UI.WebControls.Content titlePlaceHolderContent;
        protected global::System.Web.UI.WebControls.Content headercontent;
        protected global::System.Web.UI.WebControls.Content contentPlaceHolderContent;
        protected Views viewsSidebar;
        protected global::System.Web.UI.UpdateProgress prgsTemplate;
        protected global::System.Web.UI.UpdatePanel upnlRight;
        protected global::System.Web.UI.WebControls.TextBox txtGlobalSearch;
        protected global::System.Web.UI.WebControls.LinkButton lbSearch;
        protected global::System.Web.UI.WebControls.LinkButton lbClear;
        protected global::System.Web.UI.WebControls.LinkButton lbShowSubfolder;
        protected global::System.Web.UI.WebControls.LinkButton lbHideSubfolder;
        protected global::System.Web.UI.WebControls.LinkButton lbLargeThumbs;
        protected global::System.Web.UI.WebControls.LinkButton lbSmallThumbs;
        protected global::LorroRiaPermissions.Controls.HtmlBlock hbAddFolder;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSelectedFolder;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnRatingSearch;
        protected global::System.Web.UI.WebControls.HyperLink hlPermissions;
        protected AddImages addImages;
        protected MessageList msglMessages;
        protected global::LorroRiaPermissions.Controls.MapView gmap;
        protected global::LorroRiaPermissions.Controls.Background background;
        protected FlashView flashSearchResults;
        protected ImageRepeater irptSearchResults;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPagingLine;
        protected global::LorroRiaPermissions.Controls.PagingControl pgnSearchResults;
        protected global::System.Web.UI.WebControls.DropDownList ddlResultsPerPage;
        protected global::System.Web.UI.WebControls.DropDownList ddlSort;
        protected global::System.Web.UI.WebControls.DropDownList ddlSortOrder;
        protected global::System.Web.UI.UpdatePanel upnlDownload;
        protected global::System.Web.UI.WebControls.LinkButton lbDownloadFile;
        protected global::System.Web.UI.WebControls.HiddenField dwnldButtonId;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSelectedSet;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSelectedDB;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnShowSubfoldes;
        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdnSetsName;
    }
}
