using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public partial class PermissionTypes
    {
        protected Content titlePlaceHolderContent;
        protected Content headercontent;
        protected Content contentPlaceHolderContent;
        protected Label lblErrorMessage;
        protected LinkButton lbtnAddPermission;
        protected TextBox txtPermissionName;
        protected TextBox txtPermissionCode;
        protected DropDownList ddlGroups;
        protected Repeater rptPermissions;
        protected LinkButton lbtnDelete;
    }
}
