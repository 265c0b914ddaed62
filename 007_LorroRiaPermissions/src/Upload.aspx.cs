/*
 * On first load, reads folderId from the request, keeps it in ViewState and copies it into the
 * upload control's hidden field.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.dao;
using NHibernate.Criterion;

namespace LorroRiaPermissions
{
    public class Upload : System.Web.UI.Page
    {
        protected HtmlForm form1;
        protected MultiFileUpload uplNewFiles;

        public int FolderId
        {
            get
            {
                if (ViewState["folderId"] == null)
                    return 0;
                else
                return (int)ViewState["folderId"];
            }
            set
            {
                // ViewState keeps the id across postbacks, because it is only read from the
                // request on first load.
                ViewState["folderId"] = value;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {

            if (!Page.IsPostBack)
            {

                if (!string.IsNullOrEmpty(Request["folderId"]))
                {
                    // A non-numeric value makes int.Parse throw, and a missing or empty value
                    // leaves FolderId at 0.
                    FolderId = int.Parse(Request["folderId"]);
                    uplNewFiles.hdnFolderId.Value = FolderId.ToString();
                }

            }
        }
    }
}
