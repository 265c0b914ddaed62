/*
 * Shows a list of strings in a repeater inside a container div, and hides the div when the list is
 * empty. Callers add text through Messages during the page life cycle. EnsureChildControls makes
 * sure the repeater's data source is a list before anyone reads it. PreRender then binds the list,
 * shows the block and appends CssClass to the div's class.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public partial class MessageBlock : UserControl
    {
        public List<string> Messages{
            get{
                EnsureChildControls();
                // The returned list is the repeater's own data source, so strings added to it are
                // the ones bound in PreRender.
                return (List<string>) rptMessages.DataSource;
            }
        }

        protected void Page_Load(object sender, EventArgs e){
            divMessageBlock.DataBind();
        }

        protected void Page_PreRender(object sender, EventArgs e){
            if (rptMessages.DataSource != null && rptMessages.DataSource is List<string> && ((List<string>) rptMessages.DataSource).Count > 0){
                divMessageBlock.Visible = true;
                rptMessages.DataBind();

                // CssClass is only appended when the div already has a class attribute; otherwise
                // it is not applied at all.
                if (divMessageBlock.Attributes["class"] != null){
                    AttributeCollection attr = divMessageBlock.Attributes;
                    string cssClassName = attr["class"];
                    attr["class"] = cssClassName + " " + CssClass;
                }
            }else{
                divMessageBlock.Visible = false;
            }
        }

        #region Overrides
        protected override void EnsureChildControls(){
            base.EnsureChildControls();
            if (rptMessages.DataSource == null){
                rptMessages.DataSource = new List<string>();
            }
        }

        public string CssClass{
            get{
                // ViewState keeps the class across postbacks; when it was never set, an empty
                // string is returned.
                if (ViewState["cssclass"] == null){
                    return "";
                }
                return ViewState["cssclass"].ToString();
            }
            set{
                ViewState["cssclass"] = value;
            }
        }
        #endregion
    }
}
