namespace LorroRiaPermissions
{
    public partial class ImageRepeater
    {
        public global::System.Web.UI.WebControls.Repeater rptSearchResults;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl statusSmall;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl contentTitle;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl statusBig;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor customMetadataAnchor;

        protected global::System.Web.UI.HtmlControls.HtmlAnchor downloadAnchor;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl previewAnchor;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl changeThumbDiv;
    }
}
