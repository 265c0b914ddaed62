namespace LorroRiaPermissions
{
    public partial class Main
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder titlePlaceHolder;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAdminMenu;
        protected global::System.Web.UI.WebControls.HyperLink hlnRoles;
        protected global::System.Web.UI.WebControls.HyperLink hlnUsers;
        protected global::System.Web.UI.WebControls.HyperLink hlnSettings;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder headerPlaceHolder;
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.ContentPlaceHolder contentPlaceHolder;
    }
}
