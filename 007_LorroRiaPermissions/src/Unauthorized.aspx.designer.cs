namespace LorroRiaPermissions {
    public partial class Unauthorized
    {
        protected global::System.Web.UI.WebControls.Content titlePlaceHolderContent;

        protected global::System.Web.UI.WebControls.Content headerPlaceHolderContent;

        protected global::System.Web.UI.WebControls.Content contentPlaceHolderContent;
    }
}
