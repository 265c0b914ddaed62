namespace LorroRiaPermissions
{
    public partial class Login
    {
        protected global::System.Web.UI.WebControls.Content titlePlaceHolderContent;

        protected global::System.Web.UI.WebControls.Content headercontent;

        protected global::System.Web.UI.WebControls.Content contentPlaceHolderContent;

        protected global::System.Web.UI.WebControls.Login lgnForm;

        protected global::System.Web.UI.WebControls.HyperLink lbLostPassword;

        protected global::System.Web.UI.WebControls.HyperLink lbSignUp;

        public new global::LorroRiaPermissions.UserMaster Master
        {
            get
            {
                return ((global::LorroRiaPermissions.UserMaster)(base.Master));
            }
        }
    }
}
