namespace LorroRiaPermissions
{
    public partial class MultiFileUpload
    {
        protected global::System.Web.UI.WebControls.Label lblFolder;

        protected global::System.Web.UI.WebControls.FileUpload fuNewFiles;

        protected global::System.Web.UI.WebControls.Button btnAddFiles;

        protected global::System.Web.UI.WebControls.Button btnDone;

        protected global::System.Web.UI.WebControls.HiddenField hdnSuccess;
    }
}
