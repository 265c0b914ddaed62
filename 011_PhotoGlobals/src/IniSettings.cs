using System;
using System.Windows.Forms;

namespace PhotoGlobals
{
    public class IniSettings
    {
        public const string SETTINGS_DEFAULT_OFFLINE_FOLDER = "Offline";

        /// <summary>
        /// All reads use the [LorroRia] section.
        /// </summary>
        private static string strSectionName = "LorroRia";

        public IniSettings()
        {
        }

        public static string InstallFolder
        {
            get
            {
                return Application.StartupPath;
            }
        }

        //-- returns the int value, or the default if not set
        public static int GetIntValue(string strName, int iDefault)
        {
            int iValue = -1;
            string strValue = IniFile.IniReadValue(strSectionName, strName);
            // An empty value counts as unset. Otherwise "42" gives 42, non-numeric text throws
            // FormatException, and a value outside int range throws OverflowException.
            if (strValue == "")
                iValue = iDefault;
            else
                iValue = Convert.ToInt32(strValue, 10);
            return iValue;
        }

        //-- returns the string value, or the default if not set
        public static string GetStrValue(string strName, string strDefault)
        {
            string strResult = "";
            string strValue = IniFile.IniReadValue(strSectionName, strName);
            // An empty value falls back to the default, so the ini file cannot set an empty string
            // over a non-empty default.
            if (strValue == "")
                strResult = strDefault;
            else
                strResult = strValue;
            return strResult;
        }
    } //-- close class
}
