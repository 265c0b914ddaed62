/*
 * Holds one set of image-conversion options in public fields, and each LoadSettings_ method fills
 * those fields from the current user's settings for one kind of output: folder export, e-mail
 * gallery, web gallery images, web gallery thumbnails or offline copies. The loaders do not all
 * assign the same fields. Any field a loader skips keeps the value from the previous load on this
 * instance, or the field's default. So the order of calls matters when one instance is reused for
 * several outputs.
 */
using PhotoDataAccess;
using PhotoGlobals;

namespace PhotoMidTier
{
    public class ConvConfig
    {
        ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();

        public void LoadSettings_ExportToFolder()
        {
            // The folder export takes its destination from the temporary-folder setting rather
            // than a location setting.
            m_strDestFolder = SettingsCurrentUser.ConvFolder_TempFolder;
            m_iLocType = SettingsCurrentUser.ConvFolder_LocType;
            m_bMirrorFolderStruct = SettingsCurrentUser.ConvFolder_MirrorFolderStruct;
            m_iSizeType = SettingsCurrentUser.ConvFolder_SizeType;
            m_iStdSizeChosen = SettingsCurrentUser.ConvFolder_StdSizeChosen;
            m_iCustomWidth = SettingsCurrentUser.ConvFolder_CustomWidth;
            m_iCustomHeight = SettingsCurrentUser.ConvFolder_CustomHeight;
            m_strOutputFormat = SettingsCurrentUser.ConvFolder_OutputFormat;
            m_iJpgQty = SettingsCurrentUser.ConvFolder_JpgQty;
            m_bWatermarksOn = true;
            // No other method in this class assigns this flag, so once this loader runs it stays
            // true for any later load on the same instance.
            m_bUniqueFilenamesBasedOnPath = true;
        }

        
        /// <summary>
        /// This loader and the two web gallery loaders leave m_iStdSizeChosen unassigned. For
        /// example, after LoadSettings_ExportToFolder, the export's standard-size choice carries
        /// over into the e-mail settings.
        /// </summary>
        public void LoadSettings_eMailGallery()
        {
            m_strDestFolder = SettingsCurrentUser.ConvEmail_LocFolder;
            m_iLocType = SettingsCurrentUser.ConvEmail_LocType;
            m_bMirrorFolderStruct = SettingsCurrentUser.ConvEmail_MirrorFolderStruct;
            m_iSizeType =SettingsCurrentUser.ConvEmail_SizeType;
            m_iCustomWidth = SettingsCurrentUser.ConvEmail_CustomWidth;
            m_iCustomHeight = SettingsCurrentUser.ConvEmail_CustomHeight;
            m_strOutputFormat = SettingsCurrentUser.ConvEmail_OutputFormat;
            m_iJpgQty = SettingsCurrentUser.ConvEmail_JpgQty;
            m_bWatermarksOn = true;
        }

        
        public void LoadSettings_WebGalleryImages()
        {
            m_strDestFolder = SettingsCurrentUser.ConvWebImg_LocFolder;
            m_iLocType = SettingsCurrentUser.ConvWebImg_LocType;
            m_bMirrorFolderStruct = SettingsCurrentUser.ConvWebImg_MirrorFolderStruct;
            m_iSizeType = SettingsCurrentUser.ConvWebImg_SizeType;
            m_iCustomWidth = SettingsCurrentUser.ConvWebImg_CustomWidth;
            m_iCustomHeight = SettingsCurrentUser.ConvWebImg_CustomHeight;
            m_strOutputFormat = SettingsCurrentUser.ConvWebImg_OutputFormat;
            m_iJpgQty = SettingsCurrentUser.ConvWebImg_JpgQty;
            m_bWatermarksOn = true;
        }

        
        public void LoadSettings_WebGalleryThumbs()
        {
            m_strDestFolder = SettingsCurrentUser.ConvWebThm_LocFolder;
            m_iLocType = SettingsCurrentUser.ConvWebThm_LocType;
            m_bMirrorFolderStruct = SettingsCurrentUser.ConvWebThm_MirrorFolderStruct;
            m_iSizeType = SettingsCurrentUser.ConvWebThm_SizeType;
            m_iCustomWidth = SettingsCurrentUser.ConvWebThm_CustomWidth;
            m_iCustomHeight = SettingsCurrentUser.ConvWebThm_CustomHeight;
            m_strOutputFormat = SettingsCurrentUser.ConvWebThm_OutputFormat;
            m_iJpgQty = SettingsCurrentUser.ConvWebThm_JpgQty;
            m_bWatermarksOn = true;
        }

        /// <summary>
        /// Offline output keeps the source format through the fixed "NO CHANGE" value and turns
        /// watermarks off. It leaves the custom width and height unassigned.
        /// </summary>
        public void LoadSettings_Offline()
        {
            m_strDestFolder = SettingsCurrentUser.ConvOffline_LocFolder;
            m_iLocType = SettingsCurrentUser.ConvOffline_LocType;
            m_bMirrorFolderStruct = SettingsCurrentUser.ConvOffline_MirrorFolderStruct;
            m_iSizeType = SettingsCurrentUser.ConvOffline_SizeType;
            m_iStdSizeChosen = SettingsCurrentUser.ConvOffline_StdSizeChosen;
            m_strOutputFormat = "NO CHANGE";
            m_iJpgQty = SettingsCurrentUser.ConvOffline_JpgQty;
            m_bWatermarksOn = false;
        }

        //conv vars
        public string m_strDestFolder = "";
        /// <summary>
        /// These defaults apply only until a loader overwrites them. The meaning of the numeric
        /// type and size codes is set outside this class.
        /// </summary>
        public int m_iLocType = 1;
        public bool m_bMirrorFolderStruct = false;
        public bool m_bUniqueFilenamesBasedOnPath = false;
        public int m_iSizeType = 2;
        public int m_iStdSizeChosen = 7;
        public int m_iCustomWidth = 800;
        public int m_iCustomHeight = 600;
        public string m_strOutputFormat = "jpg";
        public int m_iJpgQty = 80;
        public bool m_bWatermarksOn = false;
        /// <summary>
        /// No loader assigns this flag, so it stays false unless a caller sets it.
        /// </summary>
        public bool m_bSkipExistingDestFiles = false;
    }
}
