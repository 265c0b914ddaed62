/*
 * Migrates and exposes per-user database and UI settings. Init should run before the properties
 * are read. It first carries values forward from an earlier settings version when CallUpgrade is
 * set. It then copies connection values from an ini file in the install folder, once, guarded by
 * iniFileConverted. After that, each static property reads straight from
 * Properties.Settings.Default, and each setter writes one value and saves at once through
 * Globals.g_settings.
 */
using System;
using System.IO;

namespace PhotoGlobals
{
    public class SettingsDBConnection
    {
        // Initialization method
        static public void Init()
        {
            // CallUpgrade works as a one-shot flag: once cleared, later Init calls skip Upgrade,
            // so carried-forward values are not pulled in again on each start.
            if (Properties.Settings.Default.CallUpgrade)
            {
                Properties.Settings.Default.Upgrade();
                // reset property after initializing here...
                Properties.Settings.Default.CallUpgrade = false;
            }

            // The upgrade step comes first so that a carried-forward iniFileConverted value
            // decides whether the import runs again.
            if (!Properties.Settings.Default.iniFileConverted)
            {
                // If the ini file is missing, this block is skipped but the flag is still set
                // below, so the import is not tried again once that flag is saved. AppInitialized
                // is read as an integer and converted: the default false is passed as 0, and any
                // nonzero stored value, e.g. 1, gives true.
                if (File.Exists(IniSettings.InstallFolder + @"\LorroRia.ini"))
                {
                    // DB settings
                    Properties.Settings.Default.AppInitialized = Convert.ToBoolean(IniSettings.GetIntValue(SETTINGS_AppInitialized, Convert.ToInt32(DEF_AppInitialized)));
                    // Each string is read by its key, with the matching DEF_ value passed as the
                    // fallback, e.g. DBHostName with localhost.
                    Properties.Settings.Default.DBHostName = IniSettings.GetStrValue(SETTINGS_DBHostName, DEF_DBHostName);
                    Properties.Settings.Default.DatabaseName = IniSettings.GetStrValue(SETTINGS_DatabaseName, DEF_DatabaseName);
                    Properties.Settings.Default.DBUserId = IniSettings.GetStrValue(SETTINGS_DBUserId, DEF_DBUserId);
                    Properties.Settings.Default.DBPassword = IniSettings.GetStrValue(SETTINGS_DBPassword, DEF_DBPassword);
                    Properties.Settings.Default.UIUserId = IniSettings.GetStrValue(SETTINGS_UIUserID, DEF_UIUserID);
                }
                // update ini file state and save settings
                Properties.Settings.Default.iniFileConverted = true;
                // The flag is set before saving so the next start treats the conversion as done,
                // whether or not an ini file was found.
                Globals.g_settings.Save();
            }

        }


        // ini file keys and default values
        static private string SETTINGS_AppInitialized       = "AppInitialized";
        /// <summary>
        /// These keys and the DEF_ defaults below are used only by the one-time ini import in Init.
        /// The UI user key and default are public, so code outside this class can use them too.
        /// </summary>
        static private string SETTINGS_DBHostName           = "DBHostName";
        static private string SETTINGS_DatabaseName         = "DatabaseName";
        static private string SETTINGS_DBUserId             = "DBUserId";
        static private string SETTINGS_DBPassword           = "DBPassword";
        static public string SETTINGS_UIUserID              = "UIUserId";
        /// <summary>
        /// This default is a bool but goes through Convert.ToInt32, because the ini value is read
        /// as an integer.
        /// </summary>
        static private bool DEF_AppInitialized              = false;
        static private string DEF_DBHostName                = "localhost";
        static private string DEF_DatabaseName              = "lorroria";
        static private string DEF_DBUserId                  = "root";
        static private string DEF_DBPassword                = "<db-password>";
        static public string DEF_UIUserID                   = "DBG_Default_UI_User";
        static public int DEF_LoggerOn                      = 0;

        //========================================================
        // returns full path to settings file
        //========================================================
        static public string SettingsFilePath
        {
            get
            {
                // PerUserRoamingAndLocal selects the user-level local configuration file, so the
                // path returned is the per-user file rather than the executable's own config.
                System.Configuration.Configuration myConfig = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
                return myConfig.FilePath;
            }
        }
        //========================================================
        // DBHostName setting
        //========================================================
        static public string DBHostName
        {
            get
            {
                return Properties.Settings.Default.DBHostName;
            }
            set
            {
                Properties.Settings.Default.DBHostName = value;
                // Every setter saves right away, so setting several properties in a row writes the
                // settings once per assignment.
                Globals.g_settings.Save();
            }
        }

        //========================================================
        // DatabaseName setting
        //========================================================
        static public string DatabaseName
        {
            get
            {
                return Properties.Settings.Default.DatabaseName;
            }
            set
            {
                Properties.Settings.Default.DatabaseName= value;
                Globals.g_settings.Save();
            }
        }
        //========================================================
        // DBUserId setting
        //========================================================
        static public string DBUserId
        {
            get
            {
                return Properties.Settings.Default.DBUserId;
            }
            set
            {
                Properties.Settings.Default.DBUserId = value;
                Globals.g_settings.Save();
            }
        }
        //========================================================
        // DBPassword setting
        //========================================================
        static public string DBPassword
        {
            get
            {
                return Properties.Settings.Default.DBPassword;
            }
            set
            {
                Properties.Settings.Default.DBPassword = value;
                Globals.g_settings.Save();
            }
        }
        //========================================================
        // UIUserId setting
        //========================================================
        static public string UIUserId
        {
            get
            {
                return Properties.Settings.Default.UIUserId;
            }
            set
            {
                Properties.Settings.Default.UIUserId = value;
                Globals.g_settings.Save();
            }
        }
        //========================================================
        // LoggerOn setting
        //========================================================
        static public bool LoggerOn
        {
            get
            {
                // LoggerOn is a bool, while the DEF_LoggerOn field is an int. LoggerOn has no ini
                // import in Init, so its value comes only from the settings store.
                return Properties.Settings.Default.LoggerOn;
            }
            set
            {
                Properties.Settings.Default.LoggerOn = value;
                Globals.g_settings.Save();
            }
        }
        //========================================================
        // LogFileLocation setting
        //========================================================
        static public string LogFileLocation
        {
            get
            {
                // LogFileLocation also has no ini key or default here and is read only from the
                // settings store.
                return Properties.Settings.Default.LogFileLocation;
            }
            set
            {
                Properties.Settings.Default.LogFileLocation = value;
                Globals.g_settings.Save();
            }
        }

    }
}
