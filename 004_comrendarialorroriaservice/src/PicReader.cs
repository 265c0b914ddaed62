/*
 * Fills the same metadata objects as ImageReader, but from a JpegInfo that ExifLib reads once in
 * the constructor. Every metadata method works from that cached ji and ignores its fileName
 * argument, so an instance describes only the file it was built with. The methods are public and
 * virtual, which lets VectorReader replace thumbnail creation while keeping these reads.
 */
using com.rendaria.lorroria.dao;
using System;
using ExifLib;
using com.rendaria.lorroria.util;
using System.IO;

namespace com.rendaria.lorroria.service
{
    public class PicReader : DBGReader
    {
        /// <summary>
        /// Parsed once per instance and shared by all metadata methods, so they never reopen the
        /// file.
        /// </summary>
        private JpegInfo ji;

        public PicReader(string filename)
        {
            ji = ExifReader.ReadJpeg(new FileInfo(filename));
        }
        #region DBGReader Members
        /// <summary>
        /// Overwrites height and width on the existing img.ImageInfo and returns the same img;
        /// img.ImageInfo must not be null.
        /// </summary>
        public virtual ImageDBG UpdateDimenInfo(string fileName, ImageDBG img)
        {
            img.ImageInfo.Height = ji.Height;
            img.ImageInfo.Width = ji.Width;

            return img;
        }

        public virtual ImageInfo ReadInfo(string fileName, ImageDBG img)
        {
            ImageInfo imageInfo = new ImageInfo(img);

            imageInfo.CameraModel = ji.Model;
            // DateTaken is parsed from the same DateTime string that ReadIPTC reformats.
            imageInfo.DateTaken = LevDan.Exif.ExifTagCollection.ParseExifDateTime(ji.DateTime);
            imageInfo.ApertureString = ji.ApertureValue;
            imageInfo.ApertureNumber = (decimal)ji.ApertureNumber;
            imageInfo.Description = ji.Description;
            imageInfo.EquipmentMaker = ji.Make;
            imageInfo.ExifVersion = ji.ExifVersion;
            imageInfo.ExposureString = ji.ExposureString;
            imageInfo.ExposureNumber = (decimal)ji.ExposureTime;
            imageInfo.FNumber = (decimal)ji.FNumber;
            imageInfo.Iso = ji.ISO;
            imageInfo.FocalLength = ji.FocalLength;
            // The flash counts as used for every ExifFlash value except No and Off.
            imageInfo.IsWithFlash = !(ji.Flash == ExifFlash.No || ji.Flash == ExifFlash.Off);
            imageInfo.Height = ji.Height;
            imageInfo.Width = ji.Width;

            return imageInfo;
        }

        public virtual ImageGPS ReadGPS(string fileName, ImageDBG img)
        {
            ImageGPS imageGPS = new ImageGPS(img);

            imageGPS.Altitude = ji.dGpsAltitude.ToString();
            imageGPS.AltitudeRef = ji.GpsAltitudeRef;
            imageGPS.Direction = ji.GpsDirection;
            imageGPS.DirectionRef = ji.GpsDirectionRef;
            // Latitude becomes signed decimal degrees with six places, so 48.8566 with a South
            // reference gives "-48.856600". A value whose ToString is "0" drops the number,
            // leaving an empty string, or just "-" for South.
            imageGPS.Latitude = (ji.GpsLatitudeRef == ExifGpsLatitudeRef.South ? "-" : "") + (ji.dGpsLatitude.ToString() == "0" ? "" : ji.dGpsLatitude.ToString("0.000000"));
            // Longitude follows the same rule as latitude, with West giving the minus sign.
            imageGPS.Longitude = (ji.GpsLongitudeRef == ExifGpsLongitudeRef.West ? "-" : "") + (ji.dGpsLongitude.ToString() == "0" ? "" : ji.dGpsLongitude.ToString("0.000000"));
            imageGPS.Track = ji.GpsTrack;
            imageGPS.ZoomLevel = 8;

            return imageGPS;
        }

        public virtual ImageIPTC ReadIPTC(string fileName, ImageDBG img)
        {
            ImageIPTC imageIPTC = new ImageIPTC(img);

            // The raw DateTime text is kept unless ParseExifDateTime succeeds, in which case it is
            // rewritten as "yyyy-MM-dd HH:mm:ss".
            imageIPTC.DateCreated = ji.DateTime;
            DateTime? date = LevDan.Exif.ExifTagCollection.ParseExifDateTime(imageIPTC.DateCreated);
            if (date != null && date.HasValue)
            {
                imageIPTC.DateCreated = date.Value.ToString("yyyy-MM-dd HH:mm:ss");
            }

            return imageIPTC;
        }

        public virtual ImageAttributes ReadAttributes(string fileName, ImageDBG img)
        {
            ImageAttributes imageAttributes = new ImageAttributes(img);

            imageAttributes.Author = ji.Artist;

            return imageAttributes;
        }

        public virtual ImageKeywords ReadKeywords(string fileName, ImageDBG img)
        {
            ImageKeywords imageKeywords = new ImageKeywords(img);

            return imageKeywords;
        }

        /// <summary>
        /// Unlike ImageReader, any failure while resizing or reading the thumbnails makes this
        /// return null instead of throwing, so callers must check for null.
        /// </summary>
        public virtual ImageThumb ReadThumbs(string filename, ImageDBG img)
        {
            ImageThumb thumb = new ImageThumb(img);

            try
            {
                var smallThumbFileName = ImgUtil.GetResizedImageLocalPath(filename, 95, 71, false);
                var largeThumbFileName = ImgUtil.GetResizedImageLocalPath(filename, 384, 288, false);
                thumb.LargeThumb = File.ReadAllBytes(largeThumbFileName);
                thumb.SmallThumb = File.ReadAllBytes(smallThumbFileName);

                thumb.LargeThumbSize = thumb.LargeThumb.Length;
                thumb.SmallThumbSize = thumb.SmallThumb.Length;
            }
            catch (Exception)
            {
                thumb = null;
            }

            return thumb;
        }

        #endregion
    }
}
