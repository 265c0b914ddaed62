using System.ComponentModel;
using System.Web.UI;

namespace LorroRiaPermissions.Controls
{
    /// <summary>
    /// A block of markup that is shown or hidden as one: its Content template is instantiated once
    /// into a naming container, which is Controls[0].
    /// </summary>
    [ParseChildren(true), PersistChildren(false)]
    public class HtmlBlock : Control, INamingContainer
    {
        [PersistenceMode(PersistenceMode.InnerProperty), TemplateInstance(TemplateInstance.Single), Browsable(false)]
        public ITemplate Content { get; set; }

        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        // The template is instantiated at Init, so the page's fields for its controls are set by Page_Load.
        protected override void OnInit(System.EventArgs e)
        {
            EnsureChildControls();
            base.OnInit(e);
        }

        protected override void CreateChildControls()
        {
            Control container = new Control();
            if (Content != null)
                Content.InstantiateIn(container);
            base.Controls.Add(container);
        }
    }
}
