using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public static class MonoWebUtil
    {
        /// <summary>
        /// On a postback sets each enabled item of the list from the posted form (a ticked box posts
        /// "UniqueID$index"); disabled items do not post back and keep their state.
        /// </summary>
        public static void setCheckBoxStates(CheckBoxList list, Page page, HttpRequest request)
        {
            if (!page.IsPostBack)
                return;
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.Items[i].Enabled)
                    list.Items[i].Selected = request.Form[list.UniqueID + page.IdSeparator + i] != null;
            }
        }
    }
}
