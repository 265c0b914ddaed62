using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public partial class FolderPermissionTypes
    {
        protected Content titlePlaceHolderContent;
        protected Content headercontent;
        protected Content contentPlaceHolderContent;
        protected Label lblErrorMessage;
        protected LinkButton lbtnAddPermission;
        protected TextBox txtPermissionName;
        protected TextBox txtPermissionCode;
        protected Repeater rptPermissions;
        protected LinkButton lbtnDelete;
    }
}
