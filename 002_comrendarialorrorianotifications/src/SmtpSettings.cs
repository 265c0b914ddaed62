/*
 * Holds SMTP connection settings: relay host, port, security flag, user, password and sender. They
 * are filled either from the application's appSettings keys or copied from a ConfigSettings
 * object, and each can be changed afterwards through its property.
 */
using System;
using System.Net.Mail;
using System.Configuration;
using com.rendaria.lorroria.dao;

namespace com.rendaria.lorroria.notifications
{
    public class SmtpSettings
    {
        private String relay;
        private String port;
        private Boolean security;
        private String user;
        private String password;
        private String sender;

        public SmtpSettings()
        {
            // AppSettings.Get returns null for a missing key, so any absent string setting leaves
            // its field null.
            relay = ConfigurationManager.AppSettings.Get("SMTPRelay");
            port = ConfigurationManager.AppSettings.Get("SMTPPort");
            // Convert.ToBoolean gives false when the key is missing, and throws FormatException
            // for any text other than "true" or "false" in any letter case.
            security = Convert.ToBoolean(ConfigurationManager.AppSettings.Get("SMTPSecurity"));
            user = ConfigurationManager.AppSettings.Get("SMTPUser");
            password = ConfigurationManager.AppSettings.Get("SMTPPassword");
            sender = ConfigurationManager.AppSettings.Get("SMTPSender");
        }

        /// <summary>
        /// A null cs throws NullReferenceException at the first read, before any field is set.
        /// </summary>
        public SmtpSettings(ConfigSettings cs){
            relay = cs.Relay;
            port = cs.Port;
            security = cs.Security;
            user = cs.User;
            password = cs.Password;
            sender = cs.Sender;
        }

        public String Password
        {
            get { return password; }
            set { password = value; }
        }

        /// <summary>
        /// The port is kept as unvalidated text, so a caller must parse it into a number.
        /// </summary>
        public String Port
        {
            get { return port; }
            set { port = value; }
        }

        public String Relay
        {
            get { return relay; }
            set { relay = value; }
        }

        public Boolean Security
        {
            get { return security; }
            set { security = value; }
        }

        public String Sender
        {
            get { return sender; }
            set { sender = value; }
        }

        public String User
        {
            get { return user; }
            set { user = value; }
        }
    }
}
