namespace LorroRiaPermissions
{
    public partial class Users
    {
        protected global::System.Web.UI.WebControls.Content titleContent;
        protected global::System.Web.UI.WebControls.Content headercontent;
        protected global::System.Web.UI.WebControls.Content maincontent;
        protected MessageList msglMessages;
        protected global::System.Web.UI.WebControls.TextBox txtFilter;
        protected global::System.Web.UI.WebControls.TextBox txtRole;
        protected global::System.Web.UI.WebControls.Button btnFilter;
        protected global::System.Web.UI.WebControls.DropDownList ddlUpdateOptions;
        protected global::System.Web.UI.WebControls.Button btnUpdate;
        protected global::System.Web.UI.WebControls.HyperLink lnAddUser;
        protected global::System.Web.UI.WebControls.Repeater rptUsers;
        protected global::System.Web.UI.WebControls.CheckBox ckbSelected;
        protected global::System.Web.UI.WebControls.LinkButton lbEditUser;
        protected global::System.Web.UI.WebControls.LinkButton lbDeleteUser;
    }
}
