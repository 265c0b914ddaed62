/*
 * Builds plain-text account emails from inline format templates and sends them through one
 * SmtpClient configured from the SmtpSettings given to the constructor. Each send method fills a
 * template with fields of a User plus a caller-supplied password or link. It addresses the message
 * from the configured sender to the user's email and sends it through the SmtpClient property. The
 * new-user, edit-password and reset methods log a failed send with the recipient and rethrow. The
 * test and activation methods let send exceptions reach the caller unlogged.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net.Mail;
using com.rendaria.lorroria.dao;
using System.Net;

namespace com.rendaria.lorroria.notifications
{
    public class EmailNotifier
    {
        //Variables to toggle SMTP security settings
        SmtpSettings smtpSettings;

        /// <summary>
        /// Lazily builds the client on first access and caches it in the smtp field, so later
        /// changes to the settings object's fields don't reach an already built client.
        /// </summary>
        public SmtpClient SmtpClient
        {
            get
            {
                if (smtp == null)
                {
                    smtp = new SmtpClient();
                    smtp.Host = smtpSettings.Relay;

                    // Credentials are attached only when Security is true; otherwise the client
                    // keeps its default credential and SSL settings.
                    if (smtpSettings.Security) //If SMTP Message must be sent securely
                    {
                        NetworkCredential cred = new NetworkCredential(smtpSettings.User, smtpSettings.Password);
                        smtp.UseDefaultCredentials = false; //Don't send local credentials
                        smtp.Credentials = cred;
                        // Security is necessarily true inside this branch, so this turns SSL on.
                        smtp.EnableSsl = smtpSettings.Security;
                    }

                    // The port is converted with Convert.ToInt32, so a settings value it cannot
                    // convert throws here during first access.
                    smtp.Port = Convert.ToInt32(smtpSettings.Port);
                }

                return smtp;
            }
        }      

        SmtpClient smtp;
        /// <summary>
        /// Logger is named after the declaring type, resolved by reflection once when the class is
        /// first used.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public EmailNotifier(SmtpSettings aSmtp)
        {
            // Only the reference is kept; the settings are read when the client is first built and
            // for the Sender address on every message.
            smtpSettings = aSmtp;
        }

        public void SendNewUserEmail(User user, String password)
        {
            #region Email Template
            String template = "Welcome to LorroRia,\n\n" +
                "A new account has been created in LorroRia for this email address. \n\n" +
                "* * *\n" +
                "Username: {0}\n" +
                "{1}Password: {2}\n" +
                "* * *\n\n" +
                "You'll be asked to reset your temporary password when you first login into LorroRia.\n\n" +
                "\nPlease don't reply to this email,\n" +
                "LorroRia Notifier\n";
            #endregion

            MailMessage message = new MailMessage(smtpSettings.Sender, user.Email);
            message.Subject = "Your new LorroRia Account";
            // For a temporary password the line reads "Temporary Password: x"; otherwise the {1}
            // slot is empty and it reads "Password: x". The reset-on-first-login sentence stays in
            // the body either way.
            message.Body = String.Format(template,
                        user.LogicalId,
                        user.IsTemporaryPassword ? "Temporary " : "",
                        password);

            try
            {
                this.SmtpClient.Send(message);
            }
            catch (Exception ex)
            {
                log.Error("Error Sending new user email to  " + message.To.ToString() + ": " + ex.Message);
                // Rethrown after logging so the caller still learns that the email was not sent.
                throw ex;
            }
        }

        public void SendEditUserPasswordEmail(User user, string password)
        {
            #region template
            String template = "Dear {0},\n" +
                            "\t\t\t\t\n" +
                            "LorroRia account linked with this email address was modified. \n" +
                            "Please find your new login credentials below:\n\n" +
                            "* * *\n" +
                            "Username: {1}\n" +
                            "{2}Password: {3}\n" +
                            "* * *\n\n" +
                            "{4}Please don't reply to this email,\nLorroRia Notifier\n";
            #endregion
            MailMessage message = new MailMessage(smtpSettings.Sender, user.Email);
            message.Subject = "Your LorroRia Account was updated";
            // The reset note fills slot {4}, so for a non-temporary password the body goes
            // straight from the credential block to the sign-off.
            String passwordResetMsg = user.IsTemporaryPassword ? "You'll be asked to reset your temporary password when you first login into LorroRia.\r\n" : "";
            // The arguments map in order: Name to {0}, LogicalId to {1}, the optional "Temporary "
            // prefix to {2}, the password to {3} and the reset note to {4}.
            message.Body = String.Format(template, user.Name, user.LogicalId, user.IsTemporaryPassword ? "Temporary " : "",password, passwordResetMsg);

            try
            {
                this.SmtpClient.Send(message);
            }
            catch (Exception ex)
            {
                log.Error("Error sending EditUserPassword email to  " + message.To.ToString() + ": " + ex.Message);
                throw ex;
            }
        }

        public void SendPasswordResetEmail(User user, string newPassword)
        {
            #region template
            String template = "Hello, {0}\n\n" +
                            "This your new temporary password for LorroRia. \n" +
                            "You'll be asked to change this password when you login to LorroRia with it\n\n" +
                            "* * *\n" +
                            "Password: {1}\n" +
                            "* * *\n\n" +
                            "Please don't reply to this email,\nLorroRia Notifier\n";
            #endregion

            MailMessage message = new MailMessage(smtpSettings.Sender, user.Email);
            message.Subject = "New LorroRia Password";
            // Only the user's name and the new password are substituted; the body calls the
            // password temporary whatever the user's IsTemporaryPassword flag says.
            message.Body = String.Format(template, user.Name, newPassword);

            try
            {
                this.SmtpClient.Send(message);
            }
            catch (Exception ex)
            {
                log.Error("Error Sending password reset email to  " + message.To.ToString() + ": " + ex.Message);
                throw ex;
            }
        }

        public void SendTestEmail(User user)
        {
            #region template
            String template = "Hello, {0}\n\n" +
                            "This is a test email from LorroRia. \n" +
                            "Congratulations, if you read this email then you've configured SMTP server correctly.\n\n" +
                            "Please don't reply to this email,\nLorroRia Notifier\n";
            #endregion

            MailMessage message = new MailMessage(smtpSettings.Sender, user.Email);
            message.Subject = "LorroRia Test Email";
            message.Body = String.Format(template, user.Name);

            // No try/catch here, so an SMTP failure goes straight to the caller without a log
            // entry.
            this.SmtpClient.Send(message);
        }

        public void SendRegistrationActivationEmail(User user, String url)
        {
            #region template
            String template = "Hello, {0}\n\n" +
                            "Thank you for signing up for LorroRia: {1} account. \n" +
                            "In order to activate your account, please click on the link below:\n\n" +
                            "{2} \n\n" +
                            "If for some reason this fails, try copy-pasting the complete link into you browser. " +
                            "Some mail clients break up long lines, or do strange things to URL's!\n\n" +
                            "Thank you for your anticipation,\n" +
                            "{1} team \n";
            #endregion

            MailMessage message = new MailMessage(smtpSettings.Sender, user.Email);
            // The subject is first set to a format string and then replaced on the next line by
            // the formatted result.
            message.Subject = "Account Activation for {0}";
            // The HeaderText app setting names the account in the subject; if the key is absent
            // the null argument formats as an empty string.
            message.Subject = String.Format(message.Subject, ConfigurationManager.AppSettings["HeaderText"]);
            // The template uses {1} twice, so HeaderText appears both in the sign-up line and in
            // the team sign-off, while the activation link fills {2}.
            message.Body = String.Format(template, user.Name, ConfigurationManager.AppSettings["HeaderText"],url);
            this.SmtpClient.Send(message);
        }
        
    }
}
