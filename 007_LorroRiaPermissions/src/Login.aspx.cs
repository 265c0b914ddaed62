/*
 * Serves the sign-in page. On first load, temporary-password users go to the password change page,
 * signed-in visitors without a return address go to the site root, and the sign-up link is shown
 * when registrations are enabled in the application settings. On submit, the password is hashed
 * and passed to UserUtility.SignIn, and any failure counts as a rejected login.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.security;

namespace LorroRiaPermissions
{
    public partial class Login : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e){
            if (!Page.IsPostBack){
                if (User.IsInRole("TempPassword")){
                    Response.Redirect("~/NewPassword.aspx");
                }

                if (Request.IsAuthenticated && string.IsNullOrEmpty(Request.QueryString["ReturnUrl"])){
                    Response.Redirect("~/");
                }

                if(((ConfigSettings)Application["config_settings"]).EnableRegistrations){
                    lbSignUp.Visible = true;
                }
            }
        }

        protected void lgnForm_Authenticate(object sender, AuthenticateEventArgs aea){
            try{
                // SignIn throws when no single active user matches, so a bad login always ends in
                // the catch below.
                User user = UserUtility.SignIn(lgnForm.UserName, com.rendaria.lorroria.security.Util.EncodePasswordMD5(lgnForm.Password), true, lgnForm.RememberMeSet);  

                if (user != null){
                    FormsAuthentication.RedirectFromLoginPage(user.LogicalId, lgnForm.RememberMeSet);
                }
            }catch (Exception){
                // With Authenticated left false, the Login control shows its failure text.
                aea.Authenticated = false;
            }
        }
    }
}
