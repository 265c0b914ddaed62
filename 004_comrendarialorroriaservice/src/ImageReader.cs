/*
 * Reads EXIF tags from an image file through LevDan.Exif. It copies them into new ImageInfo,
 * ImageGPS, ImageIPTC and ImageAttributes objects tied to the given ImageDBG, or writes dimensions
 * back onto the record's existing ImageInfo. Each method builds its own ExifTagCollection from the
 * path, so the calls are independent and the file is parsed again on every call. Missing text tags
 * become empty strings, and missing numeric tags become null or keep their initial value.
 */
using com.rendaria.lorroria.dao;
using System;
using com.rendaria.lorroria.util;
using System.IO;

namespace com.rendaria.lorroria.service
{
    /// <summary>
    /// The methods are implemented explicitly, so they can only be called through a DBGReader
    /// reference and not through an ImageReader variable.
    /// </summary>
    public class ImageReader : DBGReader
    {
        #region DBGReader Members

        ImageInfo DBGReader.ReadInfo(string fileName, ImageDBG img)
        {
            ImageInfo imageInfo = new ImageInfo(img);
            LevDan.Exif.ExifTagCollection exif = new LevDan.Exif.ExifTagCollection(fileName);

            // camera model
            imageInfo.CameraModel = (exif[272] != null) ? exif[272].Value : string.Empty;
            // date and time
            if (exif[306] != null)
            {
                // The parsed result is assigned as is. When the tag is absent, DateTaken keeps
                // whatever value the ImageInfo constructor gave it.
                imageInfo.DateTaken = LevDan.Exif.ExifTagCollection.ParseExifDateTime(exif[306].Value);
            }
            // aperture string
            imageInfo.ApertureString = (exif[0x9202] != null) ? exif[0x9202].Value : string.Empty;
            // The string and numeric forms come from the same tag: Value keeps the tag's text,
            // while DoubleValue is cast to a nullable decimal that is null when the tag is absent.
            imageInfo.ApertureNumber = (exif[0x9202] != null) ? (decimal?)exif[0x9202].DoubleValue : null;
            // description
            imageInfo.Description = (exif[270] != null) ? exif[270].Value : string.Empty;
            // equipment maker
            imageInfo.EquipmentMaker = (exif[271] != null) ? exif[271].Value : string.Empty;
            // exif version
            imageInfo.ExifVersion = (exif[0x9000] != null) ? exif[0x9000].Value : string.Empty;
            // exposure
            imageInfo.ExposureString = (exif[0x829a] != null) ? exif[0x829a].Value : string.Empty;
            imageInfo.ExposureNumber = (exif[0x829a] != null) ? (decimal?)exif[0x829a].DoubleValue : null;
            // fnumber	
            imageInfo.FNumber = (exif[0x829d] != null) ? (decimal?)exif[0x829d].DoubleValue : null;
            // iso	
            imageInfo.Iso = (exif[0x8827] != null) ? exif[0x8827].IntValue : null;
            // focal length
            imageInfo.FocalLength = (exif[0x920a] != null) ? exif[0x920a].Value : string.Empty;
            // with flash
            imageInfo.IsWithFlash = (exif[0x9209] != null && !(exif[0x9209].IntValue.HasValue && exif[0x9209].IntValue.Value == 0x0)) ? true : false;
            // light source
            imageInfo.LightSource = (exif[0x9208] != null) ? exif[0x9208].Value : string.Empty;

            // Height and width arrive as text and are parsed with int.TryParse. An unparsable
            // value such as "1024 px" leaves the property at its initial value instead of
            // throwing.
            int ival;

            // height
            if (exif[0xa003] != null)
            {
                bool result = int.TryParse(exif[0xa003].Value, out ival);
                if (result)
                    imageInfo.Height = ival;
            }

            // width
            if (exif[0xa002] != null)
            {
                bool result = int.TryParse(exif[0xa002].Value, out ival);
                if (result)
                    imageInfo.Width = ival;
            }

            return imageInfo;
        }
        /// <summary>
        /// Writes only height and width into img.ImageInfo in place and returns the same img, so
        /// img.ImageInfo must already exist. A missing or unparsable tag leaves the old value.
        /// </summary>
        ImageDBG DBGReader.UpdateDimenInfo(string fileName, ImageDBG img)
        {
            LevDan.Exif.ExifTagCollection exif = new LevDan.Exif.ExifTagCollection(fileName);

            int ival;

            // height
            if (exif[0xa003] != null)
            {
                bool result = int.TryParse(exif[0xa003].Value, out ival);
                if (result)
                    img.ImageInfo.Height = ival;
            }

            // width
            if (exif[0xa002] != null)
            {
                bool result = int.TryParse(exif[0xa002].Value, out ival);
                if (result)
                    img.ImageInfo.Width = ival;
            }

            return img;
        }

        /// <summary>
        /// Copies the GPS tags' text unchanged into a new ImageGPS, with an empty string for each
        /// absent tag. Unlike PicReader, it does not convert coordinates to signed decimal degrees.
        /// </summary>
        ImageGPS DBGReader.ReadGPS(string fileName, ImageDBG img)
        {
            ImageGPS imageGPS = new ImageGPS(img);
            LevDan.Exif.ExifTagCollection exif = new LevDan.Exif.ExifTagCollection(fileName);

            imageGPS.Altitude = (exif[0x6] != null) ? exif[0x6].Value : string.Empty;
            imageGPS.AltitudeRef = (exif[0x5] != null) ? exif[0x5].Value : string.Empty;
            imageGPS.Direction = (exif[0x11] != null) ? exif[0x11].Value : string.Empty;
            imageGPS.DirectionRef = (exif[0x10] != null) ? exif[0x10].Value : string.Empty;
            imageGPS.Latitude = (exif[0x2] != null) ? exif[0x2].Value : string.Empty;
            imageGPS.Longitude = (exif[0x4] != null) ? exif[0x4].Value : string.Empty;
            imageGPS.Track = (exif[0xf] != null) ? exif[0xf].Value : string.Empty;
            // ZoomLevel is not read from the file; it is always set to 8, the same value PicReader
            // uses.
            imageGPS.ZoomLevel = 8;

            return imageGPS;
        }

        ImageIPTC DBGReader.ReadIPTC(string fileName, ImageDBG img)
        {
            ImageIPTC imageIPTC = new ImageIPTC(img);
            LevDan.Exif.ExifTagCollection exif = new LevDan.Exif.ExifTagCollection(fileName);

            // DateCreated starts as the tag's raw text. When ParseExifDateTime returns a value,
            // the text is rewritten as "yyyy-MM-dd HH:mm:ss"; otherwise the raw text, or the empty
            // string, stays.
            imageIPTC.DateCreated = (exif[0x0132] != null) ? exif[0x0132].Value : string.Empty;
            DateTime? date = LevDan.Exif.ExifTagCollection.ParseExifDateTime(imageIPTC.DateCreated);
            if (date != null && date.HasValue)
            {
                imageIPTC.DateCreated = date.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }

            return imageIPTC;
        }

        ImageAttributes DBGReader.ReadAttributes(string fileName, ImageDBG img)
        {
            ImageAttributes imageAttr = new ImageAttributes(img);
            LevDan.Exif.ExifTagCollection exif = new LevDan.Exif.ExifTagCollection(fileName);

            imageAttr.Author = (exif[0x013B] != null) ? exif[0x013B].Value : string.Empty;

            return imageAttr;
        }

        /// <summary>
        /// Reads nothing from the file and returns an ImageKeywords bound to img with its default
        /// contents.
        /// </summary>
        ImageKeywords DBGReader.ReadKeywords(string fileName, ImageDBG img)
        {
            ImageKeywords imageKeywords = new ImageKeywords(img);


            return imageKeywords;
        }

        /// <summary>
        /// The thumbnail paths come from ImgUtil.GetResizedImageLocalPath at 95x71 and 384x288.
        /// Each file is loaded fully into memory and its byte length stored as the size. Read
        /// errors are not caught here and reach the caller.
        /// </summary>
        ImageThumb DBGReader.ReadThumbs(string filename, ImageDBG img)
        {
            ImageThumb thumb = new ImageThumb(img);

            // getting thumbnails
            var smallThumbFileName = ImgUtil.GetResizedImageLocalPath(filename, 95, 71, false);
            var largeThumbFileName = ImgUtil.GetResizedImageLocalPath(filename, 384, 288, false);
            // reading from files
            thumb.LargeThumb = File.ReadAllBytes(largeThumbFileName);
            thumb.SmallThumb = File.ReadAllBytes(smallThumbFileName);

            thumb.LargeThumbSize = thumb.LargeThumb.Length;
            thumb.SmallThumbSize = thumb.SmallThumb.Length;


            return thumb;
        }

        #endregion
    }
}
