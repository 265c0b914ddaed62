/*
 * Resets a password by email address. It finds the single user with the entered address, sets a
 * generated strong password (stored MD5-encoded and flagged temporary), saves the user and emails
 * them the plain password, then swaps the form for the sent label. Any failure, including no
 * matching user, shows the exception message in the error labels.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.dao;
using NHibernate.Criterion;
using com.rendaria.lorroria.security;

namespace LorroRiaPermissions
{
    public class RestorePassword : System.Web.UI.Page
    {
        protected Content titlePlaceHolderContent;
        protected Content headercontent;
        protected Content contentPlaceHolderContent;
        protected Label lblLine1;
        protected TextBox txtEmail;
        protected Label lblPasswordSent;
        protected HyperLink hlLogin;
        protected Label lblRestoreError;
        protected Label lblRestoreErrorMessage;
        protected LinkButton lbRestore;

        protected void lbRestore_Click(object sender, EventArgs e)
        {
            try
            {
                // UniqueResult returns null when no row matches and throws when more than one
                // does, and both cases end in the catch below.
                var user = NHibernateManager.FluentSession.CreateCriteria<User>()
                    .Add(Restrictions.Eq("Email", this.txtEmail.Text))
                    .UniqueResult<User>();

                if (user != null)
                {
                    string pass = Util.GetStrongPassword();
                    user.Password = Util.EncodePasswordMD5(pass);
                    user.IsTemporaryPassword = true;
                    NHibernateManager.FluentSession.Save(user);

                    // The Save call has already been made, so if sending the email throws, the
                    // user sees an error after the password was changed.
                    UserContext.GetEmailNotifier(NHibernateManager.FluentSession).SendPasswordResetEmail(user,pass);
                    
                    lblRestoreError.Visible = false;
                    lblLine1.Visible = false;
                    lbRestore.Visible = false;
                    this.lblPasswordSent.Visible = true;
                    this.txtEmail.Visible = false;
                    this.lblRestoreError.Visible = false;
                    this.lblRestoreErrorMessage.Visible = false;
                }
                else
                {
                    // Throwing sends the not-found case through the same catch, which shows " User
                    // not found."
                    throw new Exception("User not found.");
                }
            }
            catch (Exception ex)
            {
                lblRestoreErrorMessage.Text = " " + ex.Message;
                this.lblRestoreError.Visible = true;
                this.lblRestoreErrorMessage.Visible = true;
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
