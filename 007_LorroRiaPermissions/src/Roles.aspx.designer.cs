namespace LorroRiaPermissions
{
    public partial class Roles
    {
        protected global::System.Web.UI.WebControls.Content titleContent;
        protected global::System.Web.UI.WebControls.Content headercontent;
        protected global::System.Web.UI.WebControls.Content maincontent;
        protected MessageList msglMessages;
        protected global::System.Web.UI.WebControls.LinkButton lbAddRole;
        protected global::System.Web.UI.WebControls.TextBox txtRoleName;
        protected global::System.Web.UI.WebControls.CheckBox ckbDefault;
        protected global::System.Web.UI.WebControls.Repeater rptRoles;
        protected global::System.Web.UI.WebControls.LinkButton lbEditPermissions;
        protected global::System.Web.UI.WebControls.LinkButton lbDeleteRole;
    }
}
