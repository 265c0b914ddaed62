using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using log4net;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.notifications;
using NHibernate.Criterion;

using com.rendaria.lorroria.emailservice;

namespace LorroRiaPermissions
{
    public class SystemPreferences : System.Web.UI.Page
    {

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        protected Content contentPlaceHolderContent;
        protected MessageList msglMessages;
        protected TextBox txtRelay;
        protected TextBox txtPort;
        protected TextBox txtSender;
        protected TextBox txtUser;
        protected TextBox txtPassword;
        protected TextBox txtDbgRoot;
        protected TextBox txtImapHost;
        protected TextBox txtImapUser;
        protected TextBox txtImapPassword;
        protected CheckBox ckbImapAcceptUnknown;
        protected CheckBox ckbImapUploadFolderPerUser;
        protected DropDownList ddlFolder;
        protected LorroRiaPermissions.Controls.HtmlBlock hbEmailService;
        protected HtmlGenericControl divEmailService;
        protected HtmlGenericControl divServiceInstalled;
        protected CheckBox ckbFtsBoolean;
        protected CheckBox ckbEnableRegistrations;
        protected CheckBox ckbEnableDefaultFolder;
        protected Button btnTest;
        protected Button btnTestImap;
        protected Button btnSave;
        protected Content titlePlaceHolderContent;
        protected Content headercontent;
        protected TextBox txtSetsName;
        protected CheckBox ckbTitlePhotos;
        protected CheckBox ckbTitleAudio;
        protected CheckBox ckbTitleVideo;
        protected CheckBox ckbTitlePdf;

        public Main Master
        {

            get
            {
                return (Main)base.Master;
            }

        }

        protected void Page_Load(object sender, EventArgs e)
        {
           
            // initail coloring
            SetValid(txtImapUser, true);
            SetValid(txtImapPassword, true);
            SetValid(txtDbgRoot, true);
            
            if (!IsPostBack)
            {
                
                var cfgs = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
               
                Application["config_settings"] = cfgs;

                txtRelay.Text = cfgs.Relay;
                txtSender.Text = cfgs.Sender;
                txtPort.Text = cfgs.Port;
                txtPassword.Text = cfgs.Password;
                txtUser.Text = cfgs.User;

                ckbFtsBoolean.Checked = cfgs.FtsBooleanMode;

                ckbEnableRegistrations.Checked = cfgs.EnableRegistrations;
                ckbEnableDefaultFolder.Checked = cfgs.EnableDefaultFolder;

                if (string.IsNullOrEmpty(cfgs.RootDirectory))
                {
                    txtDbgRoot.Text = System.Configuration.ConfigurationManager.AppSettings.Get("CreateRootFolderPath");
                }
                else
                {
                    txtDbgRoot.Text = cfgs.RootDirectory;
                }
               

                txtImapHost.Text = cfgs.ImapHost;
                txtImapUser.Text = cfgs.ImapUser;
                txtImapPassword.Text = cfgs.ImapPassword;
                ckbImapAcceptUnknown.Checked = cfgs.ImapAcceptUnknownSources;
                ckbImapUploadFolderPerUser.Checked = cfgs.ImapFolderPerUser;

                txtSetsName.Text = cfgs.SetsName;
                ckbTitlePhotos.Checked = cfgs.PhotosTitle;
                ckbTitleAudio.Checked = cfgs.AudioTitle;
                ckbTitleVideo.Checked = cfgs.VideoTitle;
                ckbTitlePdf.Checked = cfgs.PdfTitle;

                ddlFolder.Items.Clear();

                var adminRoleList = new List<Role>();

                var r = NHibernateManager.FluentSession.CreateCriteria<Role>().Add(Restrictions.Eq("RoleName", "superadmin")).UniqueResult<Role>();
                
                adminRoleList.Add(r);

                var folders = WebUserContext.GetUserFolders(null, "online", true, adminRoleList);

               ddlFolder.Items.Add(new ListItem("Default (Inbox)", "0"));

                foreach (Folder folder in folders)
                {
                    try
                    {
                        ddlFolder.Items.Add(new ListItem(folder.ShortPath, folder.Id.ToString()));
                    }
                    catch(Exception ex)
                    {
                        log.ErrorFormat("Can't load folder info. Folder ID: {0}. Exceptiion: {1}", folder.Id.ToString(), ex.Message);
                    }
                }

                if (cfgs.ImapUploadFolder != null) ddlFolder.SelectedValue = cfgs.ImapUploadFolder.Id.ToString();



#if !DEBUG
                if (!EnvironmentUtils.IsLinux)
                {
#endif

                    hbEmailService.Visible = true;
                    divEmailService.Visible = true;

                    try
                    {
                        if (EmailServiceUtil.IsInstalled())
                        {
                            divServiceInstalled.Visible = true;
                            divEmailService.Visible = false;
                        }
                    }
                    catch (Exception)
                    {
                    }
#if !DEBUG
                }
#endif

            }
        }

        protected void btnService_Click(object sender, EventArgs e)
        {

        }

        private ConfigSettings UpdateConfigSettings(ConfigSettings cfgs)
        {
            if(cfgs != null)
            {        
                cfgs.Sender = txtSender.Text;
                cfgs.Port = txtPort.Text;
                cfgs.Relay = txtRelay.Text;

                cfgs.ImapHost = txtImapHost.Text;
                if(!string.IsNullOrEmpty(txtImapPassword.Text)) cfgs.ImapPassword = txtImapPassword.Text;
                
                if(string.IsNullOrEmpty(txtImapHost.Text))
                {
                    cfgs.ImapPassword = "";
                    cfgs.ImapUser = "";
                    txtImapUser.Text = "";
                }

                cfgs.ImapUser = txtImapUser.Text;
                cfgs.ImapAcceptUnknownSources = ckbImapAcceptUnknown.Checked;
                cfgs.ImapFolderPerUser = ckbImapUploadFolderPerUser.Checked;
                
                cfgs.FtsBooleanMode = ckbFtsBoolean.Checked;

                cfgs.EnableRegistrations = ckbEnableRegistrations.Checked;
                cfgs.EnableDefaultFolder = ckbEnableDefaultFolder.Checked;

                cfgs.SetsName = txtSetsName.Text;
                cfgs.PhotosTitle = ckbTitlePhotos.Checked;
                cfgs.AudioTitle = ckbTitleAudio.Checked;
                cfgs.VideoTitle = ckbTitleVideo.Checked;
                cfgs.PdfTitle = ckbTitlePdf.Checked;

                cfgs.RootDirectory = txtDbgRoot.Text;


                if (ddlFolder.SelectedValue != "0")
                    cfgs.ImapUploadFolder = NHibernateManager.FluentSession.Load<Folder>(int.Parse(ddlFolder.SelectedValue));
                else
                    cfgs.ImapUploadFolder = null;

                if (txtUser.Text.Trim() != string.Empty)
                {
                    cfgs.Security = true;
                    cfgs.User = txtUser.Text;
                    if (!string.IsNullOrWhiteSpace(txtPassword.Text))
                    {
                        cfgs.Password = txtPassword.Text;
                    }
                }
                else
                {
                    cfgs.Security = false;
                    cfgs.User = string.Empty;
                    cfgs.Password = string.Empty;
                }
            }
            return cfgs;
        }

        private void SetValid(WebControl control, bool isValid)
        {
            if (isValid)
            {
                control.CssClass = control.CssClass.Replace("input-validation-error", "");
            }
            else
            {
                control.CssClass += " input-validation-error";
            }
        }

        protected bool CustomValidates()
        {
            bool r = true;
            if (! string.IsNullOrWhiteSpace(txtImapHost.Text))
            {
                
                if (string.IsNullOrWhiteSpace(txtImapUser.Text))
                {
                    SetValid(txtImapUser, false);
                    this.msglMessages.Errors.Add("IMAP User must not be empty");
                    r = false;
                }


                string pass = txtImapPassword.Text;
                if (string.IsNullOrWhiteSpace(pass))
                {
                    var cfgs = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
                    pass = cfgs.ImapPassword; 
                }

                if (string.IsNullOrWhiteSpace(pass))
                {
                    SetValid(txtImapPassword, false);
                    this.msglMessages.Errors.Add("IMAP Password must not be empty");
                    r = false;
                }

                if (string.IsNullOrWhiteSpace(txtSetsName.Text))
                {
                    SetValid(txtSetsName, false);
                    this.msglMessages.Errors.Add("The name for \"Collection\" elements must not be empty");
                    r = false;
                }


                if (string.IsNullOrWhiteSpace(txtDbgRoot.Text))
                {
                    SetValid(txtDbgRoot, false);
                    this.msglMessages.Errors.Add("LorroRia root directory must not be empty when IMAP mailbox is specified");
                    r = false;
                }
                else
                {
                    try
                    {
                        if (!FileUtils.GetPlatformFileUtils().DirectoryExists(txtDbgRoot.Text))
                        {
                            SetValid(txtDbgRoot, false);
                            this.msglMessages.Errors.Add(String.Format( "Directory {0} specified in LorroRia root directory must point to an existing directory.", txtDbgRoot.Text));
                            r = false;
                        }
                    }
                    catch(Exception)
                    {
                        SetValid(txtDbgRoot, false);
                        this.msglMessages.Errors.Add("Can't access location specified in LorroRia root directory. ");
                        r = false;
                    }
                }
                
                if(r)
                {

                    var emailUpload = new EmailUploadService(NHibernateManager.FluentSession,null);
                    int msgCnt = emailUpload.TestIMAPConnection(txtImapHost.Text, txtImapUser.Text, pass, null);

                    if (msgCnt < 0)
                    {
                        this.msglMessages.Errors.Add("Failed to open IMAP Inbox. Please ensure that IMAP settings are correct.");
                        r = false;
                    }
                }
            }
            return r;
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {

            if (!CustomValidates())
            {
                this.msglMessages.Errors.Insert(0, "Can't save system preferences. Please resolve issues listed below.");
            }
            else
            {
                // save system preferences
                var cfgs = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");

                cfgs = UpdateConfigSettings(cfgs);

                if (cfgs != null)
                {
                    NHibernateManager.FluentSession.Save(cfgs);

                    Application["config_settings"] = cfgs;

                    this.msglMessages.Success.Add("System preferences saved successfully.");
                }
                else
                {
                    this.msglMessages.Errors.Add("Failed to save system preferences. Please try again later.");
                }

            }
           

        }
        protected void btnTestImap_Click(object sender, EventArgs e)
        {
            string imapPassword = txtImapPassword.Text;

            if(string.IsNullOrWhiteSpace(imapPassword))
            {
                this.msglMessages.Errors.Add("IMAP Password is required for test. Please fill-in IMAP password field.");
            }
            else
            {


                var emailUpload = new EmailUploadService(NHibernateManager.FluentSession, null);
                int msgCnt = emailUpload.TestIMAPConnection(txtImapHost.Text, txtImapUser.Text, imapPassword, null);

                if (msgCnt < 0)
                {
                    this.msglMessages.Errors.Add("Failed to open IMAP Inbox");
                }
                else
                {
                    this.msglMessages.Success.Add("Success. " + msgCnt + " unread emails");
                }
            }

        }
        protected void btnTest_Click(object sender, EventArgs e)
        {
            try
            {

                if (string.IsNullOrWhiteSpace(txtPassword.Text))
                {
                    this.msglMessages.Errors.Add("Password is required for sending test email. Please fill-in password field.");
                    return;
                }

                var cfgs = new ConfigSettings();
                cfgs = UpdateConfigSettings(cfgs);

                var smtpSettings = new SmtpSettings(cfgs);
                var emailNotifier = new EmailNotifier(smtpSettings);

                if (WebUserContext.CurrentUser.Email == null)
                {
                    this.msglMessages.Errors.Add("Can't send test message because there is no email address configured in your prdofile. Please add email address.");
                  return;
                }

                emailNotifier.SendTestEmail(WebUserContext.CurrentUser);

                this.msglMessages.Success.Add("Email Sent Successfully. Please verify that you received it at " + WebUserContext.CurrentUser.Email);

            }
            catch (Exception ex)
            {
                
                this.msglMessages.Errors.Add("Failed to send test email.");
                this.msglMessages.Errors.Add("Error Message: " + ex.Message);

                this.msglMessages.Warnings.Add("Error Stack Trace: " + ex.StackTrace);
            }

        }

    }
}
