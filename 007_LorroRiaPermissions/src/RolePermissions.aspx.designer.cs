namespace LorroRiaPermissions
{
    public partial class RolePermissions
    {
        protected global::System.Web.UI.WebControls.Content titleContent;
        protected global::System.Web.UI.WebControls.Content headercontent;
        protected global::System.Web.UI.WebControls.Label lblRoleName;
        protected global::System.Web.UI.WebControls.Content maincontent;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblBuiltInRole;
        protected global::System.Web.UI.WebControls.Label lblRole;
        protected global::System.Web.UI.WebControls.Label lblBuiltIn;
        protected global::System.Web.UI.WebControls.CheckBox ckbDefault;
        protected global::System.Web.UI.WebControls.TextBox txtRoleName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divSelectAll;
        protected global::System.Web.UI.WebControls.Repeater rptPermissionGroups;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbListPermissions;
        protected global::System.Web.UI.WebControls.Button btnSaveChanges;
    }
}
