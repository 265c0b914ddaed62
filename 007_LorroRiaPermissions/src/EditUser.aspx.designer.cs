namespace LorroRiaPermissions
{
    public partial class EditUser
    {
        protected global::System.Web.UI.WebControls.Content maincontent;
        protected MessageList msglMessages;
        protected global::System.Web.UI.WebControls.TextBox txtLogin;
        protected global::System.Web.UI.WebControls.TextBox txtEmail;
        protected global::System.Web.UI.WebControls.TextBox txtName;
        protected global::System.Web.UI.WebControls.CheckBox ckbRandomPassword;
        protected global::System.Web.UI.WebControls.HyperLink hlnSettings;
        protected global::System.Web.UI.WebControls.TextBox txtPwd;
        protected global::System.Web.UI.WebControls.TextBox txtRptPwd;
        protected global::System.Web.UI.WebControls.CheckBox ckbTemporaryPassword;
        protected global::System.Web.UI.WebControls.RadioButtonList rblIsActive;
        protected global::System.Web.UI.WebControls.CheckBoxList ckbListRoles;
        protected global::LorroRiaPermissions.Controls.HtmlBlock hbUploadFolder;
        protected global::System.Web.UI.WebControls.DropDownList ddlUploadFolder;
        protected global::System.Web.UI.WebControls.Button btnSave;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.Button btnCancel;
        protected global::System.Web.UI.WebControls.Content titleContent;
        protected global::System.Web.UI.WebControls.Content headercontent;
        protected global::System.Web.UI.WebControls.Label lblLogin;
    }
}
