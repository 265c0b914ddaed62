/*
 * Returns the 404 page with status 404, set again after Render so it holds even if rendering
 * changed it.
 */
using System;
using System.Web;
using System.Web.UI;


namespace LorroRiaPermissions.errors
{
    public partial class Error404 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            Response.StatusCode = 404;
        }

        protected override void Render(HtmlTextWriter writer)
        {
            base.Render(writer);
            Response.StatusCode = 404;
        }
    }
}
