/*
 * Reads a folder id from a hidden field and appends it to an upload path. A missing field or an
 * empty value counts as 0, giving "/Upload/Index/0".
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;

using log4net;

namespace LorroRiaPermissions
{
    public class AddImages : System.Web.UI.UserControl
    {
        public HiddenField hdnFolderId;

        public int FolderId
        {
            get
            {
                if (hdnFolderId == null)
                    return 0;

                if (string.IsNullOrEmpty(hdnFolderId.Value))
                    return 0;

                // A non-numeric value such as "abc" makes Convert.ToInt32 throw FormatException.
                return Convert.ToInt32(hdnFolderId.Value);
            }
        }

        public string IframeSrc
        {
            get 
            {
                return "/Upload/Index/" + FolderId;
            }
        }


    }
}
