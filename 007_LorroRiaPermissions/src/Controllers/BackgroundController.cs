/*
 * Returns the Images view, passing ViewBag.useLayout as false to it.
 */
using System.Web;
using System.Web.Mvc;

namespace LorroRiaPermissions.Controllers
{
    public class BackgroundController : Controller
    {
        public ActionResult Images()
        {
            ViewBag.useLayout = false;
            return View();
        }

    }
}
