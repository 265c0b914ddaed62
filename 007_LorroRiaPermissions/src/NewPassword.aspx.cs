/*
 * Changes the signed-in user's password. When both boxes match and are not empty, it stores the
 * MD5-encoded password, clears the temporary-password flag, saves, signs out and redirects to the
 * login page. Otherwise it shows a warning.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.security;
using NHibernate.Criterion;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class NewPassword : System.Web.UI.Page
    {
        protected Content titlePlaceHolderContent;
        protected Content headerPlaceHolderContent;
        protected Content contentPlaceHolderContent;
        protected TextBox txtPassword;
        protected TextBox txtPasswordRepeat;
        protected MessageList msglMessages;
        protected LinkButton lbSavePassword;

        protected void lbSavePassword_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(txtPassword.Text) && txtPassword.Text == txtPasswordRepeat.Text)
            {
                // The user is matched by LogicalId against the forms identity name. UniqueResult
                // returns null when no row matches and throws when several do.
                var user = NHibernateManager.FluentSession.CreateCriteria<User>().Add(Restrictions.Eq("LogicalId", HttpContext.Current.User.Identity.Name))
                .UniqueResult<User>();

                user.Password = Util.EncodePasswordMD5(txtPassword.Text);
                user.IsTemporaryPassword = false;

                NHibernateManager.FluentSession.Save(user);

                // Signing out makes the user log in again with the new password, and
                // Response.Redirect ends the request here.
                FormsAuthentication.SignOut();
                Response.Redirect("~/Login.aspx");
            }
            else
            {
                if (string.IsNullOrEmpty(txtPassword.Text)) msglMessages.Warnings.Add("Please enter new password.");
                else if (txtPassword.Text != txtPasswordRepeat.Text) msglMessages.Warnings.Add("Passwords don't match");
            }
        }

        public Main Master
        {

            get
            {
                return (Main)base.Master;
            }

        }


    }
}
