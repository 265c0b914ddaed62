/*
 * Holds IMAP connection and upload-routing options for EmailUploadService. The parameterless
 * constructor sets fixed connection values and leaves folder-per-user off and the upload folder
 * null. The ConfigSettings constructor copies all six options from stored configuration.
 */
using com.rendaria.lorroria.dao;

namespace com.rendaria.lorroria.service
{
    public class ImapSettings
    {
        public ImapSettings()
        {
            this.ImapHost = "imap.gmail.com";
            this.ImapUser = "test@mailbox.example";
            this.ImapPassword = "IMAP_PASSWORD_PLACEHOLDER";
            this.ImapAcceptUnknownSources = false;
        }

        public ImapSettings(ConfigSettings cfgs)
        {
            this.ImapHost = cfgs.ImapHost;
            this.ImapUser = cfgs.ImapUser;
            this.ImapPassword = cfgs.ImapPassword;
            this.ImapAcceptUnknownSources = cfgs.ImapAcceptUnknownSources;
            // The configuration's ImapFolderPerUser feeds ImapFoldersPerUser, which switches
            // EmailUploadService to per-user inbox folders.
            this.ImapFoldersPerUser = cfgs.ImapFolderPerUser;
            this.ImapUploadFolder = cfgs.ImapUploadFolder;

        }
        private string imapHost;
        private string imapUser;
        private string imapPassword;
        private bool imapAcceptUnknownSources;
        private bool imapFoldersPerUser;
        private Folder imapUploadFolder;

        public string ImapHost { get { return imapHost; } set { imapHost = value; } }

        public string ImapUser { get { return imapUser; } set { imapUser = value; } }

        public string ImapPassword { get { return imapPassword; } set { imapPassword = value; } }

        public bool ImapAcceptUnknownSources { get { return imapAcceptUnknownSources; } set { imapAcceptUnknownSources = value; } }

        public bool ImapFoldersPerUser { get { return imapFoldersPerUser; } set { imapFoldersPerUser = value; } }

        /// <summary>
        /// In shared mode, null makes EmailUploadService create or reuse an "Inbox" folder under
        /// the root.
        /// </summary>
        public Folder ImapUploadFolder { get { return imapUploadFolder; } set { imapUploadFolder = value; } }
    }
}
