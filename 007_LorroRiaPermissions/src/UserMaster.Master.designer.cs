namespace LorroRiaPermissions
{
    public partial class UserMaster
    {
        protected global::System.Web.UI.WebControls.ContentPlaceHolder titlePlaceHolder;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMenu;

        protected global::System.Web.UI.WebControls.LinkButton lbLogout;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder headerPlaceHolder;

        protected global::System.Web.UI.ScriptManager scriptManager;

        protected global::System.Web.UI.WebControls.ContentPlaceHolder contentPlaceHolder;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divAdminMenu;

        protected global::System.Web.UI.WebControls.HyperLink hlnRoles;

        protected global::System.Web.UI.WebControls.HyperLink hlnUsers;

        protected global::System.Web.UI.WebControls.HyperLink hlnSettings;
    }
}
