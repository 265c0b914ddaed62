namespace LorroRiaPermissions
{
    public partial class MessageBlock
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divMessageBlock;

        protected global::System.Web.UI.WebControls.Repeater rptMessages;
    }
}
