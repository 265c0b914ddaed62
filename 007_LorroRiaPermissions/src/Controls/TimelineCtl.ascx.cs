/*
 * Code-behind for a user control that declares no members of its own.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions.Controls
{
    public class TimelineCtl : System.Web.UI.UserControl
    {
    }
}
