/*
 * Maps the current user's theme settings, which SettingsCurrentUser stores as integers, onto the
 * theme enums, background colors and background images. Each getter reads the setting again on
 * every call and compares it with enum values cast to int. When the stored number matches none of
 * them, the getter falls back to a default. The image getters build a path by appending a relative
 * file path to IniSettings.InstallFolder. They load that file on every call, so each call returns
 * a new Image that the caller must dispose.
 */
using System.Drawing;

namespace PhotoGlobals
{
    /// <summary>
    /// Used when updating the background colors and the themes.<br/>
    /// "SettingsCurrentUser.ThemeOrdinal" determines system default, textured or solid background.<br/>
    /// "SettingsCurrentUser.ThemeColor" determines the color of the background.<br/>
    /// </summary>
    public static class ThemeSettings
    {
        /// <summary>
        /// These relative paths start with a backslash because they are joined straight onto
        /// IniSettings.InstallFolder, and no separator is added between them.
        /// </summary>
        private static string m_strThemeDarkGrayFilePath = "\\Misc Imgs\\linen-header-cropped-darkgrey.png";
        private static string m_strThemeLiteGrayFilePath = "\\Misc Imgs\\linen-header-cropped.png";
        private static string m_strThemeGreenFilePath = "\\Misc Imgs\\linen-header-cropped-green-warm.png";
        private static string m_strThemeWhiteFilePath = "\\Misc Imgs\\linen-header-white.png";

        /// <summary>
        /// The numbers must match the integers stored in SettingsCurrentUser.ThemeOrdinal, because
        /// the getters compare against them after a cast.
        /// </summary>
        public enum ThemeType
        {
            WindowsDefault = 0,
            Textured = 1,
            Solid = 2
        }

        /// <summary>
        /// The numbers must match SettingsCurrentUser.ThemeColor. Each value from LiteGray to White
        /// selects both a solid color and a texture image.
        /// </summary>
        public enum ThemeColor
        {
            WindowsDefault = 0,
            LiteGray = 1,
            DarkGray = 2,
            Green = 3,
            White = 4
        }

        /// <summary>
        /// The numbers must match SettingsCurrentUser.ThumbsAreaColor.
        /// </summary>
        public enum ThemeThumbsAreaColor
        {
            WindowsDefault = 0,
            Gray = 1,
            White = 2
        }

        /// <summary>
        /// A stored 0 gives WindowsDefault, and so does any unknown ordinal such as 7.
        /// </summary>
        public static ThemeType GetThemeType()
        {
            if (SettingsCurrentUser.ThemeOrdinal == (int)ThemeType.Textured)
                return ThemeType.Textured;
            else if (SettingsCurrentUser.ThemeOrdinal == (int)ThemeType.Solid)
                return ThemeType.Solid;
            else
                return ThemeType.WindowsDefault;
        }

        /// <summary>
        /// Any stored value outside 1 to 4, for example -1, gives WindowsDefault.
        /// </summary>
        public static ThemeColor GetThemeColorEnum()
        {
            if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.DarkGray)
                return ThemeColor.DarkGray;
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.LiteGray)
                return ThemeColor.LiteGray;
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.Green)
                return ThemeColor.Green;
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.White)
                return ThemeColor.White;
            else
                return ThemeColor.WindowsDefault;
        }

        /// <summary>
        /// An unknown value such as 5 falls back to Gray, not to WindowsDefault. Only an exact 0
        /// gives WindowsDefault.
        /// </summary>
        public static ThemeThumbsAreaColor GetThemeThumbsAreaColor()
        {
            if (SettingsCurrentUser.ThumbsAreaColor == (int)ThemeThumbsAreaColor.WindowsDefault)
                return ThemeThumbsAreaColor.WindowsDefault;
            else if (SettingsCurrentUser.ThumbsAreaColor == (int)ThemeThumbsAreaColor.Gray)
                return ThemeThumbsAreaColor.Gray;
            else if (SettingsCurrentUser.ThumbsAreaColor == (int)ThemeThumbsAreaColor.White)
                return ThemeThumbsAreaColor.White;
            else
                return ThemeThumbsAreaColor.Gray;
        }

        /// <summary>
        /// WindowsDefault and any unknown color load the light gray linen image, so a textured
        /// background always gets a picture. Image.FromFile throws if the file is missing, and it
        /// keeps the file locked until the returned Image is disposed.
        /// </summary>
        public static Image GetThemeImage()
        {
            if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.DarkGray)
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeDarkGrayFilePath);
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.LiteGray)
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeLiteGrayFilePath);
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.Green)
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeGreenFilePath);
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.White)
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeWhiteFilePath);
            else
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeLiteGrayFilePath);
        }

        /// <summary>
        /// DarkGray gives Color.Gray and Green gives RGB 194,208,194. LiteGray, WindowsDefault and
        /// any unknown value give Color.Silver.
        /// </summary>
        public static Color GetThemeColor()
        {
            if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.DarkGray)
                return Color.Gray;
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.LiteGray)
                return Color.Silver;
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.Green)
                return Color.FromArgb(194, 208, 194);
            else if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.White)
                return Color.White;
            else
                return Color.Silver;
        }

        /// <summary>
        /// An unknown value such as 5 gives SystemColors.Window here, while GetThemeThumbsAreaColor
        /// reports Gray for the same value. Only 1 and 2 give explicit colors.
        /// </summary>
        public static Color GetThemesThumbsAreaColor()
        {
            if (SettingsCurrentUser.ThumbsAreaColor == (int)ThemeThumbsAreaColor.Gray)
                return Color.Gray;
            else if (SettingsCurrentUser.ThumbsAreaColor == (int)ThemeThumbsAreaColor.White)
                return Color.White;
            else
                return SystemColors.Window;
        }

        /// <summary>
        /// Returns the user's two-tone flag directly, with no mapping.
        /// </summary>
        public static bool IsTwoTone()
        {
            return SettingsCurrentUser.ThemeTwoTone;
        }

        /// <summary>
        /// Only DarkGray selects the dark image. Every other value, including Green and White,
        /// gives the light gray image.
        /// </summary>
        public static Image GetGrayImage()
        {
            if (SettingsCurrentUser.ThemeColor == (int)ThemeColor.DarkGray)
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeDarkGrayFilePath);
            else
                return Image.FromFile(IniSettings.InstallFolder + m_strThemeLiteGrayFilePath);
        }

        /// <summary>
        /// Loads the green image whatever the current ThemeColor setting is.
        /// </summary>
        public static Image GetGreenImage()
        {
            return Image.FromFile(IniSettings.InstallFolder + m_strThemeGreenFilePath);
        }
    }
}
