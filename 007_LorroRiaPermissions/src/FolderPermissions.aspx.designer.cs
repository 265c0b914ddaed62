using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public partial class FolderPermissions
    {
        protected Content titlePlaceHolderContent;
        protected Content headercontent;
        protected Content contentPlaceHolderContent;
        protected Label lblRootFolder;
        protected Label lblFullPath;
        protected HtmlGenericControl divInheritedPermissions;
        protected CheckBox ckbInheritPermissions;
        protected Label lblInheritedFullPath;
        protected HtmlGenericControl divRootFolder;
        protected LinkButton lbtnApplyDefaultPermissions;
        protected Repeater rptRoles;
        protected Repeater rptPermissions;
        protected HiddenField hdId;
        protected CheckBoxList ckbListPerm;
        protected CheckBox ckbApplyToSubfolder;
        protected Button btnSave;
        protected Button btnReset;
    }
}
