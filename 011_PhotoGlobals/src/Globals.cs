/*
 * Holds application-wide state as public static fields of one static class: folder state strings
 * and titles, space-separated extension lists, key prefixes, separators, defaults, build and
 * feature flags, session strings and references to shared UI controls. Nothing here runs logic;
 * every value is set by its initializer when the class is first used. Only a few fields are
 * readonly, so most can be reassigned by any code at run time, and that change is then seen
 * everywhere the field is read.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PhotoGlobals
{
    public static class Globals
    {
        public static int fCnt = 0;

        //-- folder states and titles
        public static readonly string FOLDERS_STATE_ONLINE = "online";
        /// <summary>
        /// The archived state is stored as the text "offline", not "archived".
        /// </summary>
        public static readonly string FOLDERS_STATE_ARCHIVED = "offline";
        public static readonly string FOLDERS_STATE_ALL = "all";
        /// <summary>
        /// Unlike the other titles this one is not readonly, so it can be replaced at run time.
        /// </summary>
        public static string FOLDERS_TITLE_ONLINE = "Managed Folders";
        public static readonly string FOLDERS_TITLE_ONLINE_INITIAL = "Managed Folders (Drop Folders to Manage Here)";
        public static readonly string FOLDERS_TITLE_ARCHIVED = "offline (CD, DVD, BluRay, etc)";
        public static readonly string MULTI_VALUES_STR = "(Multiple Values)";

        //-- supported extensions
        public static string EXT_LIST_Photo = ".3xf .arw .awd .bay .brt .brk .bw .cal .cam .cals .crw .cr2 .dcr .dcs .dng .dpx .erf .fpx .fxr .fxs .fxd .ico .iff .gif .jpg .jpeg .jpe .jpf .jpx .jp2 .j2c .j2k .jpc .kdc .lv .mbm .mrw .nef .pbm .pcx .pef .ptx .pgm .pnm .ppm .psp .dcx .pcd .png .pdd .pic .pict .pct .psd .tga .bmp .dib .wmf .emf .orf .pmp .raf .ras .raw .rgb .rgba .sfw .srf .sr2 .tif .tiff .thm .wbmp .wbm .xbm .xcf .xpm .xwd .hdp .wdp .fff ";
        public static string EXT_LIST_GHOST_CONV_TO_VIEW = ".ai .eps ";
        public static string EXT_LIST_PDF = ".pdf ";
        /// <summary>
        /// .ogg appears in both this list and the audio list, and .cam appears in both this list
        /// and the photo list.
        /// </summary>
        public static string EXT_LIST_Video = ".aaf .3gp .3g2 .asf .avchd .avi .cam .dsh .flv .m1v .m2v .fla .m4v .mkv .mov .mp4 .mpg .mts .m2ts .wrap .mng .mpeg .mxf .nsv .ogg .svi .swf .wmv ";
        public static string EXT_LIST_Audio = ".aiff .aac .alac .flac .gsm .iklax .ivs .m4a .m4p .mmf .mp3 .mpc .msv .mxp4 .ogg .tta .vox .wav .wma ";
        public static string SUPPORT_EXTENSIONS_IMG_WRITABLE = ".brt .brk .cal .cals .dcr .iff .cam .jpg .jpeg .jpe .jpf .jpx .jp2 .j2c .j2k .jpc .lv .mbm .nef .pbm .pgm .pnm .ppm .psp .dcx .png .pdd .psd .tga .bmp .dib .wmf .emf .pmp .rgb .bw .rgba .ras .tif .tiff .pic .pict .pct .wbmp .wbm .xbm .xpm .xwd ";
        public static string SUPPORT_EXTENSIONS_WEB = ".htm .html ";
        public static string SUPPORT_EXTENSIONS_CanRotateToFile = ".bmp .dcx .gif .jpg .jp2 .jpeg .pmb .pct .pcx .pgm .ppm .sgi .tga .tif .tiff .sun .pict .iff .cals .wbmp .xbm .xpm .xwd ";
        /// <summary>
        /// A single extension with no trailing space, unlike the lists above.
        /// </summary>
        public static string HG_KODAK_PHOTO_CD_EXTENSION = ".pcd";

        //-- key prefixes
        public static string ENTERPRISE_KEY_PREFIX = "ENT";
        public static string READONLY_KEY_PREFIX = "10";
        public static string PERSONAL_KEY_PREFIX = "DBG";

        //-- shared UI controls
        public static TextBox g_tbOnlineDropStatus = null;
        public static ProgressBar g_progressbarOnlineDropStatus = null;
        public static Label g_labelFilesFound = null;
        public static Label g_labelFilesProcessed = null;
        public static ProgressBar g_progressbarResync = null;
        /// <summary>
        /// A plain static flag with no locking, read and written directly by whoever uses it.
        /// </summary>
        public static bool g_bCancelProcessingHitByUser = false;

        /// <summary>
        /// The leading space is part of the value and must match exactly wherever it is compared.
        /// </summary>
        public static string CB_SELECT_DEFAULT = " - Select -";
        public static int g_iThumbSizeIncrement = 150;

        //-- build flags
        public static bool g_bDownloadDotComBuild = false;
        public static bool g_b5StarDotComBuild = false;
        public static bool g_bRegNowAffiliateBuild = false;
        public static bool g_bRegNowAffiliateEnterpriseBuild = false;

        /// <summary>
        /// The array is zero-based, so month number m is Months[m - 1]; for example, 3 gives
        /// "March".
        /// </summary>
        public static string[] Months = new string[] { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };

        //-- separators
        public static string IPTC_Word_Sep = ";";
        public static string IPTC_Word_Sep2 = ",";
        /// <summary>
        /// Splitting "a;b,c\r\nd" on these characters gives "a", "b", "c" and "\nd", because '\n'
        /// is not in the set.
        /// </summary>
        public static char[] caSeperators = new char[] { ';', ',', '\r' };

        public static string g_strDiffsBlankIndicator = "<blank>";
        public static string g_strNewFolderName = "New Folder";
        public static string g_strLorroRiaTempFolderName = "LorroRia";
        /// <summary>
        /// The same nine characters as the display string below. Change both together.
        /// </summary>
        public static char[] g_caInvalidFilenameChars = new char[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' };
        public static string g_strInvalidFilenameChars = "\\ / : * ? \" < > |";
        public static string g_strGimpTmpFilename = "TmpGimpFile.png";
        public static string g_strDataPresetName_MyFav = "Favorite Data Preset";
        public static string g_strDataPresetName_PrevSaved = "Previous Photo";

        //-- gps defaults
        public static string g_strDefaultLat = "0";
        /// <summary>
        /// Latitude and longitude are kept as strings, both "0" by default.
        /// </summary>
        public static string g_strDefaultLng = "0";
        public static int g_iDefaultGPSZoomLevel = 1;
        public static int g_iDefaultGPSMapType = 0;

        public static bool g_bAutoCompleteOn = false;
        public static bool g_bAutoCompleteProcessing = false;
        public static bool g_bPrevDataHasFocus = false;

        //-- session
        public static string g_strUsername = string.Empty;
        public static string g_strPassword = string.Empty;
        public static string g_strSessionID = string.Empty;

        public static Color g_colorReadOnlyFields = SystemColors.Control;
        public static int g_iSplitterBuffer = 15;
        public static string strTmpUIUserID = string.Empty;
        /// <summary>
        /// Refers to the shared default settings instance, taken once when the class is first used.
        /// </summary>
        public static PhotoGlobals.Properties.Settings g_settings = PhotoGlobals.Properties.Settings.Default;
        public static string g_strSuperAdminUsersName = "SuperAdmin";
        public static bool g_bPgmUpdated = false;
        public static bool g_bWebServerLoadMessageShown = false;

        //-- supported file types
        public static bool g_bFilesSupported_Photos = false;
        public static bool g_bFilesSupported_PDFs = false;
        public static bool g_bFilesSupported_Video = false;
        public static bool g_bFilesSupported_Audio = false;

        //-- watermarks
        public static bool g_bPhotoThumbWatermarks = false;
        public static bool g_bVideoThumbWatermarks = false;
        public static bool g_bAudioThumbWatermarks = false;
        public static bool g_bPDFThumbWatermarks = false;

        public static bool g_bPermisionsEnforced = false;
        public static bool g_bAutoReSyncOnAnyMachine = false;
        public static bool g_bIgnoreSystemFolders = true;
        public static bool g_bIgnoreTinyFiles = true;
        public static bool g_bGPSInDecimal = true;
        public static int g_iLicenceCheckIntervalMinutes = 15;
        public static string g_strEmailServiceName = "LorroRia Email Processing Service";

        //-- custom fields
        public static bool g_bCustomFieldsInUse = false;
        /// <summary>
        /// Separates custom field IDs when they are written together in one string.
        /// </summary>
        public static string g_strCustomFieldsIDSeperator = "~";
        public static string g_strTempEmailCustomFieldSettingsFilename = "EmailCustomFieldsSelected.txt";
        public static string g_strTempRptHdrCustomFieldSettingsFilename = "RptHdrCustomFieldsSelected.txt";

        public static bool g_bOfflineFoldersUsed = false;
        public static int g_iZoomLevelDefault = 1;
        public static bool g_bSignalInsight = false;
        public static bool g_bSignalInsight_SpeechOn = false;

        /// <summary>
        /// The members have the default values 0 and 1.
        /// </summary>
        public enum DBGForms
        {
            OnlineDropStatus,
            Resync
        }
    } //-- close class
}
