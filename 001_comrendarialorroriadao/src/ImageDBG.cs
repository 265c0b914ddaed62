/*
 * Represents one stored item, with its zones, color parameters, one-to-one metadata objects,
 * custom metadata list, folder and virtual sets. Most computed members start from ImageLocation.
 * FileName takes its last backslash-separated segment, and the media flags, Extension and MimeType
 * all read FileName's extension. FileSize instead reads the file on disk through Folder.FullPath
 * plus FileName. ClientData is built lazily from ImageCustomMetadatas and cached in a field.
 * Equality and hashing rest on Id, ImageLocation and ImageState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using com.rendaria.lorroria.util;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class ImageDBG
    {
        /// <summary>
        /// Cache behind ClientData; it stays null until a load succeeds.
        /// </summary>
        private IClientData clientData;

        public virtual int Id { get; set; }

        public virtual Zone Zone { get; set; }
        public virtual Zone VirtualZone { get; set; }

        public virtual Dictionary<string, double> VirtualMiddleColorParameters { get; set; }
        public virtual Dictionary<string, double> VirtualHighColorParameters { get; set; }
        public virtual Dictionary<string, double> VirtualLowColorParameters { get; set; }

        public virtual int VirtualScoreOne { get; set; }
        public virtual int VirtualScoreTwo { get; set; }

        public virtual ImageLog ImageLog { get; set; }
        public virtual ImageInfo ImageInfo { get; set; }

        public virtual ImageAttributes ImageAttributes { get; set; }
        public virtual ImageKeywords ImageKeywords { get; set; }
        public virtual ImageGPS ImageGPS { get; set; }
        public virtual ImageIPTC ImageIPTC { get; set; }

        public virtual IList<ImageCustomMetadata> ImageCustomMetadatas { get; set; }

        public virtual IClientData ClientData
        {
            get
            {
                // Once loaded, the same instance is returned on every read, so later changes to
                // ImageCustomMetadatas are not reflected.
                if (clientData != null) return clientData;
                try
                {
                    clientData = ClientDataFactory.Load(ImageCustomMetadatas);
                    return clientData;
                }
                catch (Exception e)
                {
                    Exception exception =
                        new Exception("Error occured while client data was processed: " +
                                      e.Message);
                    // On any load failure the getter returns null and leaves the cache empty, so
                    // the next read tries the load again.
                    return null;
                }
            }
        }
        [Display(Name = "File Path")]
        public virtual string ImageLocation { get; set; }

        [Display(Name = "File Size")]
        public virtual string FileSize
        {
            get
            {
                try
                {
                    // The length is read from disk on every call; a null Folder, a missing file or
                    // a bad path lands in the catch and yields null.
                    long bytes = new System.IO.FileInfo(Path.Combine(Folder.FullPath, FileName)).Length;
                    string[] suffix = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };
                    // Zero is handled apart because Math.Log(0) is negative infinity, which gives
                    // no valid suffix index.
                    if (bytes == 0)
                    {
                        return "0.0 bytes";
                    }
                    // magnitude is the whole power of 1024 at or below bytes: 1536 bytes gives Log
                    // about 1.06, magnitude 1, divisor 1 << 10 = 1024, and the text "1.5 KB".
                    var magnitude = (int)Math.Log(bytes, 1024);
                    decimal adjustedSize = (decimal)bytes / (1L << (magnitude * 10));
                    // {0:n1} rounds to one decimal and uses the current culture's separators.
                    return string.Format("{0:n1} {1}", adjustedSize, suffix[magnitude]);
                }
                catch
                {
                    return null;
                }
            }
        }

        public virtual Folder Folder { get; set; }

        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual IList<VirtualSet> VirtualSets { get; set; }

        [Display(Name = "Image State")]
        public virtual string ImageState { get; set; }
        public virtual bool IsAFolder { get; set; }

        [Display(Name = "Full Text Search ")]
        public virtual FullTextSearch FullTextSearch { get; set; }

        public virtual string VideoStatus { get; set; }
        public virtual int Version { get; set; }
        public virtual int VideoTries { get; set; }

        public virtual string FileName
        {
            get
            {
                // Takes the last backslash-separated segment, so "D:\photos\a.jpg" gives "a.jpg";
                // RemoveEmptyEntries drops empty pieces from trailing or doubled backslashes, and
                // a null ImageLocation throws here.
                return ImageLocation.Split(new[] { "\\" }, StringSplitOptions.RemoveEmptyEntries).Last();
            }
            // Assignments are discarded; the value is always derived from ImageLocation.
            set { }
        }

        public virtual string LinuxLocation
        {
            // Backslashes become slashes, then "D:/" becomes "D/D/", so "D:\photos\a.jpg" yields
            // "D/D/photos/a.jpg"; the replace is case-sensitive, so "d:" stays as "d:/".
            get { return ImageLocation.Replace("\\", "/").Replace("D:/", "D/D/"); }
            set { }
        }

        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual bool IsVideo
        {
            get
            {
                // A blank name returns false. Path.GetExtension keeps the leading dot, and the
                // result is lower-cased before the lookup, so "Clip.MOV" is checked as ".mov".
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return false;
                }
                return Constants.UploadVideoExtensions.Contains(Path.GetExtension(FileName).ToLower());
            }
        }
        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual bool IsWebVideo
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return false;
                }
                return Constants.WebVideoExtensions.Contains(Path.GetExtension(FileName).ToLower());
            }
        }
        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual bool IsAudio
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return false;
                }
                return Constants.UploadAudioExtensions.Contains(Path.GetExtension(FileName).ToLower());
            }
        }
        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual bool IsPdf
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return false;
                }
                return Constants.UploadOtherExtension.Contains(Path.GetExtension(FileName).ToLower());
            }
        }

        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual bool IsWebAudio
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return false;
                }
                return Constants.WebAudioExtensions.Contains(Path.GetExtension(FileName).ToLower());
            }
        }

        public virtual string Extension
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return String.Empty;
                }
                // Returns the extension with its dot and original case, unlike the flags above,
                // which lower-case it.
                return Path.GetExtension(FileName);
            }
        }

        public virtual string MimeType
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FileName))
                {
                    return "application/octet-stream";
                }
                // The extension is passed as-is; unknown extensions and blank names both fall back
                // to application/octet-stream.
                return com.rendaria.lorroria.util.MimeType.Get(Path.GetExtension(FileName), "application/octet-stream");
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ImageDBG);
        }

        /// <summary>
        /// Two unsaved records (Id 0) with the same location and state compare equal.
        /// </summary>
        public virtual bool Equals(ImageDBG obj)
        {
            if (obj == null) return false;

            if (!Equals(Id, obj.Id)) return false;
            if (!Equals(ImageLocation, obj.ImageLocation)) return false;
            if (!Equals(ImageState, obj.ImageState)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;
                // Each step multiplies by 397 and XORs in the next field's hash, and a zero Id or
                // a null string adds 0; with Id 5 the first step gives 397 ^ 5 = 392.
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = (result * 397) ^ (ImageLocation != null ? ImageLocation.GetHashCode() : 0);
                result = (result * 397) ^ (ImageState != null ? ImageState.GetHashCode() : 0);
                return result;
            }
        }
    }
}
