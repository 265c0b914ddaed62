namespace LorroRiaPermissions
{
  public partial class SetsPermissions
  {
    protected global::System.Web.UI.WebControls.Content titlePlaceHolderContent;

    protected global::System.Web.UI.WebControls.Content headercontent;

    protected global::System.Web.UI.WebControls.Content contentPlaceHolderContent;

    protected global::System.Web.UI.WebControls.Label lblSet;

    protected global::System.Web.UI.WebControls.Label lblCollection;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divInheritedPermissions;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divRootFolder;

    protected global::System.Web.UI.WebControls.LinkButton lbtnApplyDefaultPermissions;

    protected global::System.Web.UI.WebControls.Repeater rptRoles;

    protected global::System.Web.UI.WebControls.Repeater rptPermissions;

    protected global::System.Web.UI.WebControls.HiddenField hdId;

    protected global::System.Web.UI.WebControls.CheckBoxList ckbListPerm;

    protected global::System.Web.UI.WebControls.Button btnSave;

    protected global::System.Web.UI.WebControls.Button btnReset;
  }
}
