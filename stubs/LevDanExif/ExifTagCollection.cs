// Stand-in for the LevDan.Exif library: only the EXIF date parser that PicReader calls.
using System;
using System.Globalization;

namespace LevDan.Exif
{
    public class ExifTagCollection
    {
        /// <summary>
        /// Parses an EXIF date ("yyyy:MM:dd HH:mm:ss", or with dashes); null when it is not one.
        /// </summary>
        public static DateTime? ParseExifDateTime(string value)
        {
            DateTime result;
            if (value != null && DateTime.TryParseExact(value.Trim().Replace('-', ':'), new[] { "yyyy:MM:dd HH:mm:ss", "yyyy:MM:dd" },
                    CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
                return result;
            return null;
        }
    }
}
