using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace LorroRiaPermissions {
    /// <summary>
    /// Unauthorized page.
    /// </summary>
    public partial class Unauthorized : System.Web.UI.Page
    {
        /// <summary>
        /// Gets the user master object.
        /// </summary>
        public UserMaster Master {
            get {
                // Throws InvalidCastException if the page's master is not a UserMaster.
                return (UserMaster) base.Master;
            }
        }
    }
}
