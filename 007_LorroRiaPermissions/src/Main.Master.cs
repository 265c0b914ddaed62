/*
 * Master page that hides the admin menu from anonymous requests and from the NewPassword page, and
 * makes the settings link visible to users in the SuperAdmin role.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

using com.rendaria.lorroria.security;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public partial class Main : System.Web.UI.MasterPage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Request.IsAuthenticated)
            {
                divAdminMenu.Visible = false;
            }
            else
            {
                if (HttpContext.Current.User.IsInRole("SuperAdmin"))
                {
                    hlnSettings.Visible = true;
                }
            }

            // This check runs after the authentication checks, so it hides the menu even for
            // signed-in users.
            if (this.Page is NewPassword)
            {
                divAdminMenu.Visible = false;
            }
        }
    }
}
