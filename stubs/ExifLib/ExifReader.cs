// Stand-in for the ExifLib JPEG reader: reads the tags PicReader uses through MetadataExtractor.
// Any format MetadataExtractor knows (JPEG, and the .eps that VectorReader's base constructor reads) is read; others throw.
using System.IO;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Jpeg;

namespace ExifLib
{
    // EXIF Flash tag values: 0x00 flash did not fire, 0x10 did not fire in compulsory-off mode.
    public enum ExifFlash { No = 0x0, Off = 0x10 }

    public enum ExifGpsLatitudeRef { North, South }

    public enum ExifGpsLongitudeRef { East, West }

    public class JpegInfo
    {
        public int Width, Height, ISO;
        public string Make, Model, Description, Artist, DateTime, ExifVersion, ApertureValue, ExposureString, FocalLength;
        public double ApertureNumber, ExposureTime, FNumber;
        public ExifFlash Flash;
        public double dGpsAltitude, dGpsLatitude, dGpsLongitude;
        public string GpsAltitudeRef, GpsDirection, GpsDirectionRef, GpsTrack;
        public ExifGpsLatitudeRef GpsLatitudeRef;
        public ExifGpsLongitudeRef GpsLongitudeRef;
    }

    public static class ExifReader
    {
        public static JpegInfo ReadJpeg(FileInfo file)
        {
            var dirs = ImageMetadataReader.ReadMetadata(file.FullName);
            var jpeg = dirs.OfType<JpegDirectory>().FirstOrDefault();
            var ifd0 = dirs.OfType<ExifIfd0Directory>().FirstOrDefault();
            var exif = dirs.OfType<ExifSubIfdDirectory>().FirstOrDefault();
            var gps = dirs.OfType<GpsDirectory>().FirstOrDefault();
            return new JpegInfo
            {
                Width = (int)Number(jpeg, JpegDirectory.TagImageWidth),
                Height = (int)Number(jpeg, JpegDirectory.TagImageHeight),
                Make = ifd0?.GetString(ExifDirectoryBase.TagMake),
                Model = ifd0?.GetString(ExifDirectoryBase.TagModel),
                Description = ifd0?.GetString(ExifDirectoryBase.TagImageDescription),
                Artist = ifd0?.GetString(ExifDirectoryBase.TagArtist),
                DateTime = ifd0?.GetString(ExifDirectoryBase.TagDateTime),
                ExifVersion = exif?.GetDescription(ExifDirectoryBase.TagExifVersion),
                ApertureValue = exif?.GetDescription(ExifDirectoryBase.TagAperture),
                ApertureNumber = Number(exif, ExifDirectoryBase.TagAperture),
                ExposureString = exif?.GetDescription(ExifDirectoryBase.TagExposureTime),
                ExposureTime = Number(exif, ExifDirectoryBase.TagExposureTime),
                FNumber = Number(exif, ExifDirectoryBase.TagFNumber),
                ISO = (int)Number(exif, ExifDirectoryBase.TagIsoEquivalent),
                FocalLength = exif?.GetDescription(ExifDirectoryBase.TagFocalLength),
                Flash = (ExifFlash)(int)Number(exif, ExifDirectoryBase.TagFlash),
                dGpsAltitude = Number(gps, GpsDirectory.TagAltitude),
                GpsAltitudeRef = gps?.GetDescription(GpsDirectory.TagAltitudeRef),
                GpsDirection = gps?.GetDescription(GpsDirectory.TagImgDirection),
                GpsDirectionRef = gps?.GetDescription(GpsDirectory.TagImgDirectionRef),
                GpsTrack = gps?.GetDescription(GpsDirectory.TagTrack),
                dGpsLatitude = Degrees(gps, GpsDirectory.TagLatitude),
                dGpsLongitude = Degrees(gps, GpsDirectory.TagLongitude),
                GpsLatitudeRef = gps?.GetString(GpsDirectory.TagLatitudeRef) == "S" ? ExifGpsLatitudeRef.South : ExifGpsLatitudeRef.North,
                GpsLongitudeRef = gps?.GetString(GpsDirectory.TagLongitudeRef) == "W" ? ExifGpsLongitudeRef.West : ExifGpsLongitudeRef.East
            };
        }

        // A missing tag reads as 0.
        static double Number(MetadataExtractor.Directory dir, int tag)
        {
            Rational ratio;
            double value;
            return dir == null ? 0 : dir.TryGetRational(tag, out ratio) ? ratio.ToDouble() : dir.TryGetDouble(tag, out value) ? value : 0;
        }

        // Degrees, minutes and seconds as decimal degrees, without the hemisphere sign.
        static double Degrees(MetadataExtractor.Directory dir, int tag)
        {
            var dms = dir?.GetRationalArray(tag);
            return dms == null || dms.Length < 3 ? 0 : dms[0].ToDouble() + dms[1].ToDouble() / 60 + dms[2].ToDouble() / 3600;
        }
    }
}
