using System.Runtime.InteropServices;
using System.Text;

namespace PhotoGlobals
{
    public class IniFile
    {
        /// <summary>
        /// Built once, when the type is first used, from the executable's folder. The file is
        /// LorroRia.ini beside it.
        /// </summary>
        public static string path = IniSettings.InstallFolder + "\\LorroRia.ini";

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile()
        {
        }

        //-- read a value from the ini file (empty if not found)
        public static string IniReadValue(string Section, string Key)
        {
            // GetPrivateProfileString copies at most 254 characters plus a terminator into this
            // buffer, so longer values come back cut.
            StringBuilder sbValue = new StringBuilder(255);
            // A missing key, section or file gives the "" default, which looks the same as an
            // empty value.
            int iLength = GetPrivateProfileString(Section, Key, "", sbValue, 255, path);
            return sbValue.ToString();
        }
    } //-- close class
}
