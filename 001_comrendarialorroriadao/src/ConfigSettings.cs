/*
 * Holds one settings row, keyed by the users_id column, as an NHibernate entity;
 * ConfigSettingsMapping binds each property to a column of the configsettings table. Most members
 * are plain virtual properties, so NHibernate can proxy them. Three boolean properties instead
 * read and rewrite one semicolon-separated string kept in ClientSettings1, so they share a single
 * column. Two read-only checks classify the SMTP relay settings, and equality and hashing rest on
 * Id alone.
 */
namespace com.rendaria.lorroria.dao
{
    using System;
    using FluentNHibernate.Mapping;
    using System.Xml.Serialization;
    using System.Text.RegularExpressions;

    [Serializable]
    public class ConfigSettings {
        /// <summary>
        /// Backing fields for the virtual properties below; the mapping binds the properties, and
        /// each getter and setter passes the field straight through.
        /// </summary>
        string _Id;
        string _Relay;
        string _Port;
        bool _Security;
        string _User;
        string _Password;
        string _Sender;
        bool _ImapAcceptUnknownSources;
        string _ImapHost;
        string _ImapUser;
        string _ImapPassword;
        string _ImapPort;
        /// <summary>
        /// Loaded in the same query through a join on upload_folder_id (see the References call in
        /// the mapping).
        /// </summary>
        Folder _ImapUploadFolder;
        bool _ImapFolderPerUser;
        bool _FtsBooleanMode;
        string _RootDirectory;
        string _SetsName;
        bool _PhotosTitle;
        bool _AudioTitle;
        bool _VideoTitle;
        bool _PdfTitle;
        string _FfmpegPath;
        /// <summary>
        /// Raw text behind ClientSettingsGroup, ClientSettingsModerate and ClientSettingsScore;
        /// writing any of those three replaces this whole string.
        /// </summary>
        string _ClientSettings1;
        string _strOldKeys;
        string _str623EntKeys;
        string _str623ROKeys;
        string _str623PerKeys;
        string _str65EntKeys;
        string _str65ROKeys;
        string _str65PerKeys;
        bool _EnableRegistrations;
        bool _EnableDefaultFolder;
        public ConfigSettings(){
        }

        public virtual string Id {
            get { return _Id; }
            set { _Id = value; }
        }
        public virtual string Relay {
            get { return _Relay; }
            set { _Relay = value; }
        }
        public virtual string Port {
            get { return _Port; }
            set { _Port = value; }
        }
        public virtual bool Security {
            get { return _Security; }
            set { _Security = value; }
        }
        public virtual string User {
            get { return _User; }
            set { _User = value; }
        }
        public virtual string Password {
            get { return _Password; }
            set { _Password = value; }
        }
        public virtual string Sender {
            get { return _Sender; }
            set { _Sender = value; }
        }

        public virtual bool ImapAcceptUnknownSources{
            get { return _ImapAcceptUnknownSources; }
            set { _ImapAcceptUnknownSources = value; }
        }
		public virtual string ImapHost{
			get { return _ImapHost; }
			set { _ImapHost = value; }
		}
        public virtual string ImapUser
        {
            get { return _ImapUser; }
            set { _ImapUser = value; }
        }
        public virtual string ImapPassword
        {
            get { return _ImapPassword; }
            set { _ImapPassword = value; }
        }
        public virtual string ImapPort
        {
            get { return _ImapPort; }
            set { _ImapPort = value; }
        }
		public virtual Folder ImapUploadFolder{
			get { return _ImapUploadFolder; }
			set { _ImapUploadFolder = value; }
		}
		public virtual bool ImapFolderPerUser{
			get { return _ImapFolderPerUser; }
			set { _ImapFolderPerUser = value; }
		}

		public virtual bool FtsBooleanMode{
			get { return _FtsBooleanMode; }
			set { _FtsBooleanMode = value; }
		}

        public virtual string RootDirectory
        {
            get { return _RootDirectory; }
            set { _RootDirectory = value; }
        }
        public virtual string SetsName
        {
            get { return _SetsName; }
            set { _SetsName = value; }
        }
        public virtual bool PhotosTitle
        {
            get { return _PhotosTitle; }
            set { _PhotosTitle = value; }
        }
        public virtual bool AudioTitle
        {
            get { return _AudioTitle; }
            set { _AudioTitle = value; }
        }
        public virtual bool VideoTitle
        {
            get { return _VideoTitle; }
            set { _VideoTitle = value; }
        }
        public virtual bool PdfTitle
        {
            get { return _PdfTitle; }
            set { _PdfTitle = value; }
        }
        public virtual string FfmpegPath
        {
            get { return _FfmpegPath; }
            set { _FfmpegPath = value; }
        }

        public virtual string ClientSettings1
        {
            get { return _ClientSettings1; }
            set { _ClientSettings1 = value; }
        }

        /// <summary>
        /// Parsed out of ClientSettings1 rather than stored in its own column; defaults to false
        /// when no Group entry is present or the string is null.
        /// </summary>
        public virtual bool ClientSettingsGroup
        {
            get
            {
                bool Result = false;
                // The pattern matches anywhere in the string and takes one digit, so
                // "Group=1;Moderate=0" yields "1", and "Group = 10" also yields "1".
                MatchCollection matches = Regex.Matches(ClientSettings1 ?? string.Empty, @"Group\s*=\s*(\d)");
                // Each match overwrites Result, so the last Group entry in the string wins.
                foreach (Match m in matches)
                {
                    // int.Parse cannot fail here because the captured group is always a single
                    // digit; only the digit 1 counts as true.
                    Result = (int.Parse(m.Groups[1].Value) == 1);
                }
                return Result;
            }
            set
            {
                // Rebuilds the whole string from this value and the current values of the other
                // two properties, so any other text in ClientSettings1 is dropped; with a null
                // ClientSettings1, setting true gives "Group=1;Moderate=1;Score=1".
                ClientSettings1 = "Group=" + (value ? "1" : "0") + ";Moderate=" + (ClientSettingsModerate ? "1" : "0") + ";Score=" + (ClientSettingsScore ? "1" : "0");
            }
        }
        public virtual bool ClientSettingsModerate
        {
            get
            {
                // Unlike Group, a missing Moderate entry reads as true.
                bool Result = true;
                MatchCollection matches = Regex.Matches(ClientSettings1 ?? string.Empty, @"Moderate\s*=\s*(\d)");
                foreach (Match m in matches)
                {
                    Result = (int.Parse(m.Groups[1].Value) == 1);
                }
                return Result;
            }
            set
            {
                // Reads ClientSettingsGroup and ClientSettingsScore before the assignment, so
                // their current values survive the rewrite.
                ClientSettings1 = "Group=" + (ClientSettingsGroup ? "1" : "0") + ";Moderate=" + (value ? "1" : "0") + ";Score=" + (ClientSettingsScore ? "1" : "0");
            }
        }
        public virtual bool ClientSettingsScore
        {
            get
            {
                // A missing Score entry also reads as true; for "Group=1;Moderate=0", Score is
                // true.
                bool Result = true;
                MatchCollection matches = Regex.Matches(ClientSettings1 ?? string.Empty, @"Score\s*=\s*(\d)");
                foreach (Match m in matches)
                {
                    Result = (int.Parse(m.Groups[1].Value) == 1);
                }
                return Result;
            }
            set
            {
                // Same rebuild as the other two setters, keeping the fixed order Group, Moderate,
                // Score.
                ClientSettings1 = "Group=" + (ClientSettingsGroup ? "1" : "0") + ";Moderate=" + (ClientSettingsModerate ? "1" : "0") + ";Score=" + (value ? "1" : "0");
            }
        }
        public virtual string strOldKeys
        {
            get { return _strOldKeys; }
            set { _strOldKeys = value; }
        }
        public virtual string str623EntKeys
        {
            get { return _str623EntKeys; }
            set { _str623EntKeys = value; }
        }

        public virtual string str623ROKeys
        {
            get { return _str623ROKeys; }
            set { _str623ROKeys = value; }
        }

        public virtual string str623PerKeys
        {
            get { return _str623PerKeys; }
            set { _str623PerKeys = value; }
        }
        public virtual string str65EntKeys
        {
            get { return _str65EntKeys; }
            set { _str65EntKeys = value; }
        }

        public virtual string str65ROKeys
        {
            get { return _str65ROKeys; }
            set { _str65ROKeys = value; }
        }

        public virtual string str65PerKeys
        {
            get { return _str65PerKeys; }
            set { _str65PerKeys = value; }
        }
        public virtual bool EnableRegistrations
        {
            get { return _EnableRegistrations; }
            set { _EnableRegistrations = value; }
        }

        public virtual bool EnableDefaultFolder
        {
            get { return _EnableDefaultFolder; }
            set { _EnableDefaultFolder = value; }
        }
        /// <summary>
        /// Same reference is equal at once; otherwise falls through to the typed overload, which
        /// returns false for null or for a non-ConfigSettings object.
        /// </summary>
        public override bool Equals(object obj){
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ConfigSettings);
        }

        public virtual bool Equals(ConfigSettings obj){
            if (obj == null) return false;
            // Identity is Id only; two instances whose Ids are both null compare equal, whatever
            // their other settings.
            if (!Equals(Id, obj.Id)) return false;
            return true;
        }

        public override int GetHashCode(){
            var result = 1;
            // Hashes Id alone to stay consistent with Equals; a null Id gives (1*397)^0 = 397.
            result = (result*397) ^ (Id != null ? Id.GetHashCode() : 0);
            return result;
        }

        /* To check, if configured with default smtp server*/
        public virtual bool IsDefaultSmtpConfiguration
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Relay))
                {
                    // Case-insensitive suffix test on the relay host; a null or empty Relay is
                    // screened out above, so ToLower cannot see null.
                    if (this.Relay.ToLower().EndsWith("smtp-relay.example") || this.Relay.ToLower().EndsWith("mail-relay.example"))
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        public virtual bool IsBlankSmtpConfiguration
        {
            get
            {
                // Counts as blank when either the relay host or the sender is missing, even if the
                // other is set.
                if (string.IsNullOrEmpty(this.Relay) || string.IsNullOrEmpty(this.Sender))
                {
                    return true;
                } 
                return false;
            }
        }
    }

    /// <summary>
    /// Fluent NHibernate map from ConfigSettings to the configsettings table; every property with a
    /// backing column is listed here, while the computed ClientSettings* and Is* properties are
    /// not.
    /// </summary>
    public class ConfigSettingsMapping : ClassMap<ConfigSettings> {
        public ConfigSettingsMapping(){
            Table("configsettings");            
			// Assigned means NHibernate generates no key, so Id must be set before the entity is
			// saved.
			Id(x => x.Id, "users_id").GeneratedBy.Assigned(); //this should be Users.Id column

            Map(x => x.Password, "smtp_password");
            Map(x => x.Relay, "smtp_relay");
            Map(x => x.Port, "smtp_port");
            Map(x => x.User, "smtp_user");
            Map(x => x.Sender, "smtp_sender");
            Map(x => x.Security, "smtp_security");
			
			Map(x => x.ImapHost, "imap_host");
			Map(x => x.ImapUser, "imap_user");
			Map(x => x.ImapPassword, "imap_password");
			Map(x => x.ImapPort, "imap_port");
			Map(x => x.RootDirectory, "root_directory");
			Map(x => x.ImapAcceptUnknownSources, "accept_unknown_sources");
			Map(x => x.FtsBooleanMode, "full_text_boolean");
			Map(x => x.ImapFolderPerUser, "folder_per_user");
            Map(x => x.SetsName, "sets_name");
            Map(x => x.PhotosTitle, "title_photos");
            Map(x => x.AudioTitle, "title_audio");
            Map(x => x.VideoTitle, "title_video");
            Map(x => x.PdfTitle, "title_pdf");
            Map(x => x.FfmpegPath, "ffmpeg_path");
            // The three ClientSettings* booleans all persist through this one column.
            Map(x => x.ClientSettings1, "client_settings1");
            Map(x => x.strOldKeys, "bigstrval2");
            Map(x => x.str623EntKeys, "bigstrval3");
            Map(x => x.str623ROKeys, "bigstrval4");
            Map(x => x.str623PerKeys, "bigstrval5");
            Map(x => x.str65EntKeys, "bigstrval6");
            Map(x => x.str65ROKeys, "bigstrval7");
            Map(x => x.str65PerKeys, "bigstrval8");
            Map(x => x.EnableRegistrations, "enable_registrations");
            Map(x => x.EnableDefaultFolder, "enable_default_folder");
            // Fetch.Join loads the upload folder with the settings row in one select instead of a
            // separate lazy query.
            References(x => x.ImapUploadFolder).Column("upload_folder_id")
                   .Class(typeof(Folder))
                   .Fetch.Join();
        }
    }
}
