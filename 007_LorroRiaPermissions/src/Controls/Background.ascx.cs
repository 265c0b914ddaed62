/*
 * Holds a list of images set by the caller and, when DataBind runs while the control is visible
 * and the list is set, passes the list to GenerateLocationsJson.
 */
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.dao;
using System.Collections.Generic;

namespace LorroRiaPermissions.Controls
{
    public class Background : System.Web.UI.UserControl
    {
        private IList<ImageDBG> images;

        public IList<ImageDBG> Images
        {
            get
            {
                return images;
            }
            set
            {
                this.images = value;
            }
        }

        public void GenerateLocationsJson(IList<ImageDBG> images)
        {
        }

        /// <summary>
        /// Declared with new, so this hides Control.DataBind: it runs only through a
        /// Background-typed reference and does not call the base binding.
        /// </summary>
        public new void DataBind()
        {
            if (this.Visible)
            {
                if (this.images != null)
                {
                    this.GenerateLocationsJson(this.images);
                }
            }
        }
    }
}
