/*
 * Defines three metadata records attached one-to-one to an ImageDBG: IPTC descriptive and rights
 * fields, GPS fields, and camera and EXIF-style fields such as size, exposure and aperture. It
 * also defines Fluent NHibernate maps for ImageThumb, ImageInfo and ImageGPS. In each of these
 * maps the row key is copied from the owning ImageDBG through a foreign generator on column
 * img_id, so a record must be built with its image before it is saved. All three records store
 * plain values without parsing or validation. Their Equals and GetHashCode use only Id and the
 * owning ImageDBG.
 */
using System;
using FluentNHibernate.Mapping;
using System.Xml.Serialization;
using com.rendaria.lorroria.dao;

namespace com.rendaria.lorroria.dao
{
    /// <summary>
    /// IPTC Image comp info class.
    /// </summary>
    [Serializable]
    public class ImageIPTC
    {
        /// <summary>
        /// Primary key. Equals and GetHashCode read it through Id, and it stays 0 until something
        /// assigns it.
        /// </summary>
        private int _id;
        /// <summary>
        /// Reference to the owning image. Equality and hashing use it alongside Id, so two records
        /// with the same Id but different images are not equal.
        /// </summary>
        private ImageDBG _image;
        private String _headline;
        private string _iptcSubjectCode;
        private string _description_Writer;
        /// <summary>
        /// Kept as text rather than a DateTime, so any format the source supplies is stored
        /// unchanged.
        /// </summary>
        private string _dateCreated;
        private string _iptcScene;
        private string _imglocation;
        private string _imgcity;
        private string _imgStateProvince;
        private string _imgCountry;
        private string _imgIsoCountryCode;
        private string _creatorsJobTitle;
        private string _creatorsAddress;
        private string _creatorsCity;
        private string _creatorsStateProvince;
        private string _creatorsPostalCode;
        private string _creatorsCountry;
        private string _creatorsPhones;
        private string _creatorsEmails;
        private string _creatorsWebsites;
        private string _jobIdentifier;
        private string _instructions;
        private string _provider;
        private string _source;
        private string _copyrightNotice;
        private string _rightsUsageTerms;
        /// <summary>
        /// Nullable so that "no urgency given" (null) is distinct from an explicit 0.
        /// </summary>
        private int? _urgency;
        private string _category;
        private string _categoriesSupp;

        /// <summary>
        /// Parameterless constructor for NHibernate to call when it materializes rows. Being
        /// protected, it cannot create an image-less record from outside the class hierarchy.
        /// </summary>
        protected ImageIPTC() { }

        /// <summary>
        /// The only public way to create a record. It binds the owning image immediately, which
        /// mapped types need because their key is taken from that image.
        /// </summary>
        public ImageIPTC(ImageDBG image)
        {
            ImageDBG = image;
        }

        /// <summary>
        /// Virtual like every other member here, so NHibernate can build lazy-loading proxies that
        /// override it.
        /// </summary>
        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Excluded from XML, JavaScriptSerializer and data-contract output. Serialized forms
        /// therefore carry only the metadata values and not the owning image.
        /// </summary>
        [System.Web.Script.Serialization.ScriptIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        [XmlIgnore]
        public virtual ImageDBG ImageDBG
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>
        /// Display names supply the labels that data-annotation-aware UI and validation use for
        /// each field.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Headline")]
        public virtual String Headline
        {
            get { return _headline; }
            set { _headline = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "IPTC Subject Code")]
        public virtual string IPTCSubjectCode
        {
            get { return _iptcSubjectCode; }
            set { _iptcSubjectCode = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Description Writer")]
        public virtual string DescriptionWriter
        {
            get { return _description_Writer; }
            set { _description_Writer = value; }
        }

        /// <summary>
        /// Free text; no date parsing or range checks are applied.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Date Created")]
        public virtual string DateCreated
        {
            get { return _dateCreated; }
            set { _dateCreated = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "IPTC Scene")]
        public virtual string IPTCScene
        {
            get { return _iptcScene; }
            set { _iptcScene = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Img Location")]
        public virtual string ImgLocation
        {
            get { return _imglocation; }
            set { _imglocation = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Image City")]
        public virtual string ImgCity
        {
            get { return _imgcity; }
            set { _imgcity = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Image State Province")]
        public virtual string ImgStateProvince
        {
            get { return _imgStateProvince; }
            set { _imgStateProvince = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Image Country")]
        public virtual string ImgCountry
        {
            get { return _imgCountry; }
            set { _imgCountry = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Image ISO Country Code")]
        public virtual string ImgISOCountryCode
        {
            get { return _imgIsoCountryCode; }
            set { _imgIsoCountryCode = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Job Title")]
        public virtual string CreatorsJobTitle
        {
            get { return _creatorsJobTitle; }
            set { _creatorsJobTitle = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Address")]
        public virtual string CreatorsAddress
        {
            get { return _creatorsAddress; }
            set { _creatorsAddress = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators City")]
        public virtual string CreatorsCity
        {
            get { return _creatorsCity; }
            set { _creatorsCity = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators State Province")]
        public virtual string CreatorsStateProvince
        {
            get { return _creatorsStateProvince; }
            set { _creatorsStateProvince = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Postal Code")]
        public virtual string CreatorsPostalCode
        {
            get { return _creatorsPostalCode; }
            set { _creatorsPostalCode = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Country")]
        public virtual string CreatorsCountry
        {
            get { return _creatorsCountry; }
            set { _creatorsCountry = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Phones")]
        public virtual string CreatorsPhones
        {
            get { return _creatorsPhones; }
            set { _creatorsPhones = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Emails")]
        public virtual string CreatorsEmails
        {
            get { return _creatorsEmails; }
            set { _creatorsEmails = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Creators Websites")]
        public virtual string CreatorsWebsites
        {
            get { return _creatorsWebsites; }
            set { _creatorsWebsites = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Job Identifier")]
        public virtual string JobIdentifier
        {
            get { return _jobIdentifier; }
            set { _jobIdentifier = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Instructions")]
        public virtual string Instructions
        {
            get { return _instructions; }
            set { _instructions = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Provider")]
        public virtual string Provider
        {
            get { return _provider; }
            set { _provider = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Source")]
        public virtual string Source
        {
            get { return _source; }
            set { _source = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Copyright Notice")]
        public virtual string CopyrightNotice
        {
            get { return _copyrightNotice; }
            set { _copyrightNotice = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Rights Usage Terms")]
        public virtual string RightsUsageTerms
        {
            get { return _rightsUsageTerms; }
            set { _rightsUsageTerms = value; }
        }

        /// <summary>
        /// Surfaces the nullable backing value directly. Callers must handle null.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Urgency")]
        public virtual int? Urgency
        {
            get { return _urgency; }
            set { _urgency = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Category")]
        public virtual string Category
        {
            get { return _category; }
            set { _category = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Categories Supp")]
        public virtual string CategoriesSupp
        {
            get { return _categoriesSupp; }
            set { _categoriesSupp = value; }
        }

        #region Equals and GetHashCode Implementation
        /// <summary>
        /// A reference match returns true at once. Otherwise "as" turns any non-ImageIPTC argument,
        /// including null, into null, and the typed overload then returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as ImageIPTC);
        }

        /// <summary>
        /// Records are equal when both Id and ImageDBG match, and ImageDBG is compared through its
        /// own Equals. For example, two unsaved records with Id 0 built for the same image are
        /// equal, while the same two with Ids 3 and 4 are not. Field values such as Headline play
        /// no part.
        /// </summary>
        public virtual bool Equals(ImageIPTC obj)
        {
            if (obj == null)
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            return true;
        }

        /// <summary>
        /// Combines the same two values that Equals compares, so equal records hash alike. Both Id
        /// and ImageDBG are settable, so the hash changes when either is assigned. A record added
        /// to a hash-based set before its Id is set will not be found under its later hash.
        /// </summary>
        public override int GetHashCode()
        {
            // Lets the multiply wrap on overflow instead of throwing when checked arithmetic is
            // on.
            unchecked
            {
                int result = 1;

                // Because * binds tighter than ^, this computes (result * 397) ^ part. With Id 5
                // the first step gives 397 ^ 5 = 392. With a null image the second step gives 392
                // * 397 ^ 0 = 155624.
                result = result * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = result * 397 ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);

                return result;
            }
        }
        #endregion
    }

    /// <summary>
    /// GPS data for one image. Coordinates and references are stored as text, and zoom level and
    /// map type sit beside them. It follows the same constructor and identity rules as ImageIPTC.
    /// </summary>
    [Serializable]
    public class ImageGPS
    {
        private int _id;
        private ImageDBG _image;
        /// <summary>
        /// Latitude, longitude and altitude are strings, so no numeric range or sign checks happen
        /// here.
        /// </summary>
        private String _latitude;
        private String _longitude;
        private String _altitude;
        private String _altitudeRef;
        private String _direction;
        private String _directionRef;
        private String _track;
        /// <summary>
        /// Nullable so that an unset zoom is stored as null rather than 0.
        /// </summary>
        private int? _zoomLevel;
        private string _mapType;

        /// <summary>
        /// Used by NHibernate for materialization, and protected so outside code must supply an
        /// image.
        /// </summary>
        protected ImageGPS() { }

        /// <summary>
        /// Binds the owning image, whose id becomes this record's key when saved through
        /// ImageGPSMapping.
        /// </summary>
        public ImageGPS(ImageDBG image)
        {
            ImageDBG = image;
        }

        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The back-reference is kept out of XML, script and data-contract serialization.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual ImageDBG ImageDBG
        {
            get { return _image; }
            set { _image = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Latitude")]
        public virtual String Latitude
        {
            get { return _latitude; }
            set { _latitude = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Longitude")]
        public virtual String Longitude
        {
            get { return _longitude; }
            set { _longitude = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Altitude")]
        public virtual String Altitude
        {
            get { return _altitude; }
            set { _altitude = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Altitude Ref")]
        public virtual String AltitudeRef
        {
            get { return _altitudeRef; }
            set { _altitudeRef = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Direction")]
        public virtual String Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Direction Ref")]
        public virtual String DirectionRef
        {
            get { return _directionRef; }
            set { _directionRef = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Track")]
        public virtual String Track
        {
            get { return _track; }
            set { _track = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Zoom Level")]
        public virtual int? ZoomLevel
        {
            get { return _zoomLevel; }
            set { _zoomLevel = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Map Type")]
        public virtual string MapType
        {
            get { return _mapType; }
            set { _mapType = value; }
        }

        #region Equals and GetHashCode Implementation
        /// <summary>
        /// Reference match first; otherwise the typed overload decides, and it treats a
        /// non-ImageGPS argument as null.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as ImageGPS);
        }

        /// <summary>
        /// Equal only when both Id and owning image match; the GPS values are ignored.
        /// </summary>
        public virtual bool Equals(ImageGPS obj)
        {
            if (obj == null)
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            return true;
        }

        /// <summary>
        /// Uses the same 397-multiply, XOR scheme over Id and ImageDBG as ImageIPTC. It stays
        /// consistent with Equals here but moves when Id is assigned.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                result = result * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = result * 397 ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);

                return result;
            }
        }
        #endregion
    }

    /// <summary>
    /// Technical image data for one image: pixel size, camera make and model, lens and exposure
    /// values, EXIF version, capture time and flash state. It is persisted to imagestdmetadata by
    /// ImageInfoMapping.
    /// </summary>
    [Serializable]
    public class ImageInfo
    {
        private int _id;
        private ImageDBG _image;
        /// <summary>
        /// Width and height are nullable so that an unknown dimension is stored as null rather than
        /// 0.
        /// </summary>
        private int? _width;
        private int? _height;
        private string _equipmentMaker;
        private string _cameraModel;
        private string _focalLength;
        /// <summary>
        /// Decimal keeps fractional f-numbers exact.
        /// </summary>
        private decimal? _fNumber;
        private int? _iso;
        private string _lightSource;
        private string _exifVersion;
        private string _description;
        /// <summary>
        /// Nullable DateTime, so a missing capture time maps to a null date_taken column.
        /// </summary>
        private DateTime? _dateTaken;
        /// <summary>
        /// Exposed as IsWithFlash and stored in flash_fired. Null means the flash state is unknown.
        /// </summary>
        private bool? _flashFired;
        /// <summary>
        /// Exposure and aperture each have a numeric form and a text form in separate columns.
        /// Nothing here keeps the two in step.
        /// </summary>
        private decimal? _exposureNumber;
        private string _exposureString;
        private decimal? _apertureNumber;
        private string _apertureString;

        /// <summary>
        /// Parameterless constructor reserved for NHibernate materialization.
        /// </summary>
        protected ImageInfo()
        {
        }

        /// <summary>
        /// Sets the owning image that the foreign id generator in ImageInfoMapping reads on insert.
        /// </summary>
        public ImageInfo(ImageDBG image)
        {
            ImageDBG = image;
        }

        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// The owning image is left out of every serializer that honours these attributes.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [System.Web.Script.Serialization.ScriptIgnore]
        [System.Runtime.Serialization.IgnoreDataMember]
        public virtual ImageDBG ImageDBG
        {
            get { return _image; }
            set { _image = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Width")]
        public virtual int? Width
        {
            get { return _width; }
            set { _width = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Height")]
        public virtual int? Height
        {
            get { return _height; }
            set { _height = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Equipment Maker")]
        public virtual string EquipmentMaker
        {
            get { return _equipmentMaker; }
            set { _equipmentMaker = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Camera Model")]
        public virtual string CameraModel
        {
            get { return _cameraModel; }
            set { _cameraModel = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Focal Length")]
        public virtual string FocalLength
        {
            get { return _focalLength; }
            set { _focalLength = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "FNumber")]
        public virtual decimal? FNumber
        {
            get { return _fNumber; }
            set { _fNumber = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "ISO")]
        public virtual int? Iso
        {
            get { return _iso; }
            set { _iso = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Light Source")]
        public virtual string LightSource
        {
            get { return _lightSource; }
            set { _lightSource = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Exif Version")]
        public virtual string ExifVersion
        {
            get { return _exifVersion; }
            set { _exifVersion = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Description")]
        public virtual string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Date Taken")]
        public virtual DateTime? DateTaken
        {
            get { return _dateTaken; }
            set { _dateTaken = value; }
        }

        /// <summary>
        /// Three-valued flag: true, false, or null when not recorded.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(Name = "Is With Flash")]
        public virtual bool? IsWithFlash
        {
            get { return _flashFired; }
            set { _flashFired = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Exposure Number")]
        public virtual decimal? ExposureNumber
        {
            get { return _exposureNumber; }
            set { _exposureNumber = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Exposure String")]
        public virtual string ExposureString
        {
            get { return _exposureString; }
            set { _exposureString = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Aperture Number")]
        public virtual decimal? ApertureNumber
        {
            get { return _apertureNumber; }
            set { _apertureNumber = value; }
        }

        [System.ComponentModel.DataAnnotations.Display(Name = "Aperture String")]
        public virtual string ApertureString
        {
            get { return _apertureString; }
            set { _apertureString = value; }
        }


        #region Equals and GetHashCode Implementation

        /// <summary>
        /// Reference match short-circuits; any other type becomes null through "as" and compares
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj))
            {
                return true;
            }
            return Equals(obj as ImageInfo);
        }

        /// <summary>
        /// Identity is the pair (Id, ImageDBG). Metadata values such as Width or DateTaken are not
        /// compared.
        /// </summary>
        public virtual bool Equals(ImageInfo obj)
        {
            if (obj == null)
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            return true;
        }

        /// <summary>
        /// Hashes the same pair as Equals with the 1, ×397, XOR pattern under unchecked arithmetic.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                result = result * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = result * 397 ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);

                return result;
            }
        }
        #endregion
    }


    /// <summary>
    /// Represents the ImageThumb mapping meta data
    /// </summary>
    public class ImageThumbMapping : ClassMap<ImageThumb>
    {
        /// <summary>
        /// Maps ImageThumb to imagethumbs as a one-to-one child sharing its primary key with
        /// ImageDBG.
        /// </summary>
        public ImageThumbMapping()
        {
            Table("imagethumbs");
            // The foreign generator copies the id of the object in the ImageDBG property into
            // img_id on insert. For example, a thumb whose image has id 42 is written with img_id
            // 42, so ImageDBG must be set and hold an id before saving.
            Id(x => x.Id).GeneratedBy.Foreign("ImageDBG").Column("img_id");
            // A shared-key one-to-one. Constrained declares that this row's key references the
            // image row, so NHibernate treats the image as required and orders its insert before
            // this one.
            HasOne(x => x.ImageDBG).ForeignKey("img_id").Constrained();
            // Small and large thumbnails each get a content column and a separate size column.
            Map(x => x.SmallThumb).Column("small_thumb");
            Map(x => x.LargeThumb).Column("large_thumb");
            Map(x => x.SmallThumbSize).Column("small_thumb_size");
            Map(x => x.LargeThumbSize).Column("large_thumb_size");
        }
    }


    /// <summary>
    /// Represents the ImageInfo mapping meta data
    /// </summary>
    public class ImageInfoMapping : ClassMap<ImageInfo>
    {
        /// <summary>
        /// Maps ImageInfo to imagestdmetadata with the same shared-key one-to-one pattern as the
        /// thumbnail map.
        /// </summary>
        public ImageInfoMapping()
        {
            Table("imagestdmetadata");
            // img_id is both the primary key and the image reference. Its value comes from
            // ImageDBG at insert time, not from the Id property.
            Id(x => x.Id).GeneratedBy.Foreign("ImageDBG").Column("img_id");
            // Constrained ties the key to the owning image row, so an ImageInfo cannot be inserted
            // without an existing ImageDBG.
            HasOne(x => x.ImageDBG).ForeignKey("img_id").Constrained();
            Map(x => x.Width).Column("width");
            Map(x => x.Height).Column("height");
            // Column names differ from property names here, so renaming either side needs this
            // line updated.
            Map(x => x.EquipmentMaker).Column("equip_make");
            Map(x => x.CameraModel).Column("camera_model");
            Map(x => x.FocalLength).Column("focal_length");
            Map(x => x.FNumber).Column("f_number");
            Map(x => x.Iso).Column("iso");
            Map(x => x.LightSource).Column("light_source");
            Map(x => x.ExifVersion).Column("exif_version");
            Map(x => x.Description).Column("description");
            Map(x => x.DateTaken).Column("date_taken");
            // The nullable bool maps to flash_fired, which keeps the null state.
            Map(x => x.IsWithFlash).Column("flash_fired");
            // The numeric and text forms of exposure and aperture go to separate column pairs:
            // dexposure/strexposure and daperture/straperture.
            Map(x => x.ExposureNumber).Column("dexposure");
            Map(x => x.ExposureString).Column("strexposure");
            Map(x => x.ApertureNumber).Column("daperture");
            Map(x => x.ApertureString).Column("straperture");
        }
    }

    /// <summary>
    /// Represents the ImageGPS mapping meta data
    /// </summary>
    public class ImageGPSMapping : ClassMap<ImageGPS>
    {
        /// <summary>
        /// Maps ImageGPS to imagesgpsmetadata. Its key is shared with ImageDBG exactly as in the
        /// other two maps.
        /// </summary>
        public ImageGPSMapping()
        {
            Table("imagesgpsmetadata");
            // The key is taken from the owning ImageDBG on insert, so a GPS record saved without
            // an image has no id source.
            Id(x => x.Id).GeneratedBy.Foreign("ImageDBG").Column("img_id");
            // Constrained one-to-one back to the image through img_id.
            HasOne(x => x.ImageDBG).ForeignKey("img_id").Constrained();
            // Column names repeat the property names in the same PascalCase, so the string values
            // are stored as given.
            Map(x => x.Latitude).Column("Latitude");
            Map(x => x.Longitude).Column("Longitude");
            Map(x => x.Altitude).Column("Altitude");
            Map(x => x.AltitudeRef).Column("AltitudeRef");
            Map(x => x.Direction).Column("Direction");
            Map(x => x.DirectionRef).Column("DirectionRef");
            Map(x => x.Track).Column("Track");
            // The nullable int keeps an absent zoom level as null in the column.
            Map(x => x.ZoomLevel).Column("ZoomLevel");
            Map(x => x.MapType).Column("MapType");
        }
    }
}
