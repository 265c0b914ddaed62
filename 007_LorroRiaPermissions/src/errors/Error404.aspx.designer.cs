namespace LorroRiaPermissions.errors
{
    public partial class Error404
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
