/*
 * Imports image attachments from unread messages in an IMAP inbox. ProcessMailbox reads connection
 * and routing options from the stored configuration and connects over SSL, with Validate as the
 * certificate check. For each unseen message it finds the User whose Email equals the sender
 * address. Each attachment with a supported extension is written to a temp file, and a target
 * Folder is chosen or created through FolderService. ImageService.SaveNewImageToDbg then copies
 * and records the file, all on the one NHibernate session and FileUtils given to the constructor.
 * TestIMAPConnection performs the same connect, login and search with explicit credentials, as a
 * check.
 */
using Limilabs.Client.IMAP;
using Limilabs.Mail;
using log4net;
using NHibernate;
using System;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using NHibernate.Criterion;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using Limilabs.Mail.MIME;

namespace com.rendaria.lorroria.service
{
        public class EmailUploadService
        {
            private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

            private ISession session;
            private FolderService folderService;
            private FileUtils utils;
            /// <summary>
            /// FolderService is built on the same session and FileUtils, so folders it creates and
            /// images saved later share one session.
            /// </summary>
            public EmailUploadService(ISession aSession, FileUtils aUtils)
            {
                this.session = aSession;
                this.utils = aUtils;
                this.folderService = new FolderService(aSession, utils);
            }

            /// <summary>
            /// Accepts the server certificate only when the SSL policy check reported no errors;
            /// any chain, name or availability error marks it invalid.
            /// </summary>
            private static void Validate(object sender, Limilabs.Client.ServerCertificateValidateEventArgs e)
            {
                var issuer = e.Certificate.Subject;
                if (e.SslPolicyErrors == SslPolicyErrors.None)
                {
                    e.IsValid = true;
                }
                else
                {
                    e.IsValid = false;
                }
            }

            /// <summary>
            /// Returns the number of unseen inbox messages, or -1 when any step from connecting to
            /// searching throws; either outcome is logged at Info level.
            /// </summary>
            public int TestIMAPConnection(string imaphost, string imapuser, string imappassword, string imapport)
            {
                try
                {
                    ImapSettings imapSettings = new ImapSettings();
                    imapSettings.ImapHost = imaphost;
                    imapSettings.ImapPassword = imappassword;
                    imapSettings.ImapUser = imapuser;

                    log.Info("--------------- TESTING IMAP ---------------");
                    log.InfoFormat("Testing IMAP connection settings: Host: {0}, Username: {1}", imaphost, imapuser);

                    var imap = new Limilabs.Client.IMAP.Imap();
                    imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(Validate);
                    imap.ConnectSSL(imapSettings.ImapHost);

                    imap.Login(imapSettings.ImapUser, imapSettings.ImapPassword);
                    imap.SelectInbox();

                    var emails = imap.Search(Flag.Unseen);
                    imap.Close();
                    log.InfoFormat("IMAP test succeeded. {0} unread emails found.", emails.Count);
                    log.Info("--------------- IMAP TEST COMPLETED: SUCCESS ---------------");
                    return emails.Count();
                }
                catch (Exception e)
                {
                    // Passing the exception as the second argument lets log4net write its message
                    // and stack trace.
                    log.Info("IMAP test failed with error: ", e);
                    log.Info("--------------- IMAP TEST COMPLETED: FAILURE ---------------");
                    return -1;
                }
            }
            public void ProcessMailbox()
            {

                // session.Load returns a proxy for this configuration key; a missing row surfaces
                // as an NHibernate exception once its properties are read.
                var cfg = session.Load<ConfigSettings>("DBG_Default_UI_User");
                var imapSettings = new ImapSettings(cfg);

                log.Debug("--------------- CHECKING IMAP MAILBOX ---------------");
                log.DebugFormat("Processing IMAP mailbox: Host: {0}, Username: {1}", imapSettings.ImapHost, imapSettings.ImapUser);

                var imap = new Limilabs.Client.IMAP.Imap();
                imap.ServerCertificateValidate += new Limilabs.Client.ServerCertificateValidateEventHandler(Validate);
                imap.ConnectSSL(imapSettings.ImapHost);

                imap.Login(imapSettings.ImapUser, imapSettings.ImapPassword);
                imap.SelectInbox();

                // Only messages without the Seen flag are fetched; when there are none the loop
                // below does nothing and the connection is just closed.
                var emails = imap.Search(Flag.Unseen);

                if (emails.Count > 0)
                {

                    log.InfoFormat("Processing IMAP mailbox: Host: {0}, Username: {1}", imapSettings.ImapHost, imapSettings.ImapUser);

                    log.Info("Processing IMAP mailbox: found " + emails.Count + " unread emails.");
                }
                else
                {
                    log.Debug("No new messages. Nothing to do.");
                }
                foreach (var uid in emails)
                {
                    var eml = imap.GetMessageByUID(uid);
                    var e = new MailBuilder().CreateFromEml(eml);

                    string sender = e.Sender.Address;
                    log.Info(string.Empty);
                    log.Info("Processing email message:" + "\tFrom: [" + sender + "]," + "\tSubject: " + e.Subject);
                    // UniqueResult yields null when no User has this address and throws when
                    // several share it, which ends the whole run.
                    User user = session.CreateCriteria<User>()
                            .Add(Restrictions.Eq("Email", sender))
                            .UniqueResult<User>();

                    // When unknown sources are accepted, user stays null: the shared upload folder
                    // is used and SaveNewImageToDbg receives no user.
                    if (user == null && !imapSettings.ImapAcceptUnknownSources)
                    {
                        log.Info(" Email message:" + "\tFrom: [" + sender + "]" + " rejected. Unknown user.");
                        continue;
                    }

                    int attNum = 0;
                    foreach (var attachment in e.NonVisuals)
                    {
                        attNum++;

                        log.Debug("Processing attachment " + attNum + " [" + attachment.SafeFileName + "]");

                        // A new temp file is reserved for every attachment, but content is saved
                        // into it only when the extension is supported.
                        string savepath = Path.GetTempFileName();

                        string extension = Path.GetExtension(attachment.SafeFileName);
                        // Lowercasing and trimming lets "PHOTO.JPG" match as ".jpg"; a name
                        // without an extension yields an empty string.
                        if (extension != null)
                        {
                            extension = extension.ToLower().Trim();
                        }

                        if (Constants.UploadExtensions.Contains(extension))
                        {
                            attachment.Save(savepath);
                        }
                        else
                        {

                            log.InfoFormat("Skipped attachment [{0}] because file type is not supported.", attachment.SafeFileName);
                            continue;
                        }

                        // Shared mode (no user, or per-user folders off) uses the configured
                        // upload folder or "Inbox" under the root. Per-user mode uses the user's
                        // own folder or "Inbox_" plus LogicalId, so a LogicalId of 42 gives
                        // "Inbox_42".
                        Folder folder = null;
                        if (user == null || !imapSettings.ImapFoldersPerUser)
                        {
                            if (imapSettings.ImapUploadFolder == null)
                                folder = folderService.GetOrCreateFolder("Inbox", null);
                            else
                                folder = imapSettings.ImapUploadFolder;
                        }
                        else
                        {
                            if (user.ImapUploadFolder == null)
                                folder = folderService.GetOrCreateFolder("Inbox_" + user.LogicalId, user);
                            else
                                folder = user.ImapUploadFolder;
                        }

                        // Only the import is guarded, so a failing attachment is logged and the
                        // next one still runs; the folder lookup above is outside this guard.
                        try
                        {
                            ImageService imageService = new ImageService(session, utils);
                            var dbgimage = imageService.SaveNewImageToDbg(savepath, attachment.SafeFileName, folder, user);

                            if (dbgimage != null) 
                                    log.InfoFormat("Image added from email. Name: [{0}], ImgID: [{1}], Folder: [{2}]",
                                        attachment.SafeFileName, dbgimage.Id, folder.FullPath);
                        }
                        catch (Exception exc)
                        {
                            // Info gets the short message; Debug repeats it with the stack trace.
                            log.InfoFormat("Failed to add image from email. Name: {0}, Folder: {1}. Error Message: {2}",
                                        attachment.SafeFileName, folder.FullPath, exc.Message);
                            log.DebugFormat("Failed to add image from email. Name: {0}, Folder: {1}. Error Message: {2} \n StackTrace: {3}",
                                        attachment.SafeFileName, folder.FullPath, exc.Message, exc.StackTrace);
                        }
                    }
                    log.Info(string.Empty);
                    log.Info(string.Empty);
                }
                log.Debug("--------------- PROCESSING IMAP MAILBOX: COMPLETED ---------------\r\n\r\n");
                // Closed once, after every message has been handled.
                imap.Close();
        }
    }
}
