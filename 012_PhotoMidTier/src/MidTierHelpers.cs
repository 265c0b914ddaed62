/*
 * Static helpers shared by the mid tier. One resolves the root folder for offline thumbnails from
 * the shared server-side configuration, preferring a configured server share over the local
 * install folder. The other picks the current user's key, either from the security context when
 * permissions are enforced or from the database otherwise.
 */
using PhotoDataAccess;
using PhotoGlobals;
using PhotoHelpers;
using System.IO;
using com.rendaria.lorroria.security;

namespace PhotoMidTier
{
    public class MidTierHelpers
    {
        static ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();

        /// <summary>
        /// Path to the root of all (offline) thumbnails...caller must then
        /// differerentiate by user or company
        /// </summary>
        /// <returns></returns>
        public static string GetRootOfflineThumbsFolder()
        {
            string strProgramFolder = FileUtilities.EnsureBackslash(IniSettings.InstallFolder);
            string strOfflineFolder = string.Empty;
            string strServerRoot = m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_ServerAndShareName, ConfigSettings_ServerSideShared.DEF_ServerAndShareName);
            // With a share name configured, the offline root is always the default folder name
            // under that share, and any configured offline root setting is ignored.
            if (strServerRoot != "")
            {
                strOfflineFolder = Path.Combine(strServerRoot, ConfigSettings_ServerSideShared.DEF_OfflineRootFolder);
            }
            else
            {
                strOfflineFolder = m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_OfflineRootFolder, strProgramFolder + ConfigSettings_ServerSideShared.DEF_OfflineRootFolder);
                // Only this branch forces a trailing backslash, so the share-based path above may
                // lack one.
                strOfflineFolder = FileUtilities.EnsureBackslash(strOfflineFolder);
            }

            return strOfflineFolder;
        }

        public static int GetUsersKey()
        {
            if (Globals.g_bPermisionsEnforced)
            {
                return com.rendaria.lorroria.security.UserContext.GetCurrentUser().Id;
            }
            else //...just grab the 1st in the SQL DB
            {
                DataAccess da = new DataAccess();
                return da.GetDefaultUsersKey();
            }
        }
    }
}
