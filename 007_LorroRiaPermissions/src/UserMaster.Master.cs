/*
 * Adjusts the shared menu to the current user. The logout link is hidden on an anonymous first
 * load. The admin menu appears for the Administrator or SuperAdmin role, and the settings link
 * only for SuperAdmin. Logging out is handed to UserUtility.LogOut.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public partial class UserMaster : System.Web.UI.MasterPage
    {

        protected void Page_Load(object sender, EventArgs e){
            if (!Page.IsPostBack){
                if (!Request.IsAuthenticated){
                    lbLogout.Visible = false;
                }
            }

            // The role check runs on postbacks too, not just on the first load.
            if (Request.IsAuthenticated && (HttpContext.Current.User.IsInRole("Administrator") || HttpContext.Current.User.IsInRole("SuperAdmin"))){
                divAdminMenu.Visible = true;
                if (HttpContext.Current.User.IsInRole("SuperAdmin")){
                    hlnSettings.Visible = true;
                }
            }
        }

        protected void lbLogout_Click(object sender, EventArgs e){
            UserUtility.LogOut(Response);
        }
    }
}
