/*
 * Holds one on/off flag per image detail, each backed by its own private field and exposed through
 * a plain get/set property with no checks. Because the fields are bool and never initialised, a
 * newly built instance has every flag false, so a caller must set each detail it wants shown. No
 * flag reads or changes another, and the class does nothing with the choices itself; it only
 * carries them to whatever code reads the properties.
 */
using System.Web;

namespace LorroRiaPermissions
{
    public class ImageInfoSpec
    {
        /// <summary>
        /// Every field below is touched only by its matching property, so adding a new detail means
        /// adding both a field here and a property further down, keeping the two in the same order
        /// to make the pairing easy to check.
        /// </summary>
        private bool _showDescription;
        private bool _showTitle;
        private bool _showAuthor;
        private bool _showSubject;
        private bool _showWidth;
        private bool _showHeight;
        private bool _showEquipmentMaker;
        private bool _showCameraModel;
        private bool _showFocalLength;
        private bool _showFNumber;
        private bool _showIso;
        private bool _showLightSource;
        private bool _showExifVersion;
        /// <summary>
        /// The date-taken flag and the date-created flag further down are separate fields, so
        /// turning one on leaves the other false.
        /// </summary>
        private bool _showDateTaken;
        private bool _showIsWithFlash;
        /// <summary>
        /// The number and string forms of exposure are two independent flags, so both, either or
        /// neither can be on at once; nothing here picks one over the other.
        /// </summary>
        private bool _showExposureNumber;
        private bool _showExposureString;
        /// <summary>
        /// Aperture follows the same pattern as exposure: the number flag and the string flag are
        /// set independently.
        /// </summary>
        private bool _showApertureNumber;
        private bool _showApertureString;
        private bool _showKeywords;
        private bool _showNotes;
        /// <summary>
        /// The flags from latitude through map type form a location group, but each is still stored
        /// alone, so enabling latitude does not enable longitude or any other member of the group.
        /// </summary>
        private bool _showLatitude;
        private bool _showLongitude;
        private bool _showAltitude;
        /// <summary>
        /// The altitude flag and the altitude-ref flag are distinct, as are direction and
        /// direction-ref just below; setting a value flag does not set its ref flag.
        /// </summary>
        private bool _showAltitudeRef;
        private bool _showDirection;
        private bool _showDirectionRef;
        private bool _showTrack;
        private bool _showZoomLevel;
        private bool _showMapType;
        private bool _showHeadline;
        private bool _showIPTCSubjectCode;
        private bool _showDescriptionWriter;
        private bool _showDateCreated;
        private bool _showIPTCScene;
        /// <summary>
        /// This flag and the image-location flag near the end of the list are two different fields
        /// with two different properties, so a change to one has no effect on the other.
        /// </summary>
        private bool _showImgLocation;
        private bool _showImgCity;
        private bool _showImgStateProvince;
        private bool _showImgCountry;
        private bool _showImgISOCountryCode;
        /// <summary>
        /// The creator flags from job title through websites are independent of one another, so
        /// showing a creator's city does not imply showing the address, country or any other
        /// creator detail.
        /// </summary>
        private bool _showCreatorsJobTitle;
        private bool _showCreatorsAddress;
        private bool _showCreatorsCity;
        private bool _showCreatorsStateProvince;
        private bool _showCreatorsPostalCode;
        private bool _showCreatorsCountry;
        private bool _showCreatorsPhones;
        private bool _showCreatorsEmails;
        private bool _showCreatorsWebsites;
        /// <summary>
        /// These remaining flags, from job identifier through file size, follow the same rule as
        /// all the others: each defaults to false and is changed only through its own property.
        /// </summary>
        private bool _showJobIdentifier;
        private bool _showInstructions;
        private bool _showProvider;
        private bool _showSource;
        private bool _showCopyrightNotice;
        private bool _showRightsUsageTerms;
        private bool _showUrgency;
        private bool _showCategory;
        private bool _showCategoriesSupp;
        private bool _showImageLocation;
        private bool _showImageState;
        private bool _showFileSize;

        /// <summary>
        /// Each property reads and writes its field directly, with no validation, side effect or
        /// change notification, so setting a flag only stores the value for a later reader.
        /// </summary>
        public bool ShowDescription { get => _showDescription; set => _showDescription = value; }
        public bool ShowTitle { get => _showTitle; set => _showTitle = value; }
        public bool ShowAuthor { get => _showAuthor; set => _showAuthor = value; }
        public bool ShowSubject { get => _showSubject; set => _showSubject = value; }
        public bool ShowWidth { get => _showWidth; set => _showWidth = value; }
        public bool ShowHeight { get => _showHeight; set => _showHeight = value; }
        public bool ShowEquipmentMaker { get => _showEquipmentMaker; set => _showEquipmentMaker = value; }
        public bool ShowCameraModel { get => _showCameraModel; set => _showCameraModel = value; }
        public bool ShowFocalLength { get => _showFocalLength; set => _showFocalLength = value; }
        public bool ShowFNumber { get => _showFNumber; set => _showFNumber = value; }
        public bool ShowIso { get => _showIso; set => _showIso = value; }
        public bool ShowLightSource { get => _showLightSource; set => _showLightSource = value; }
        public bool ShowExifVersion { get => _showExifVersion; set => _showExifVersion = value; }
        public bool ShowDateTaken { get => _showDateTaken; set => _showDateTaken = value; }
        public bool ShowIsWithFlash { get => _showIsWithFlash; set => _showIsWithFlash = value; }
        /// <summary>
        /// Setting ShowExposureNumber to true does not clear ShowExposureString; a caller that
        /// wants just one form must leave the other false itself.
        /// </summary>
        public bool ShowExposureNumber { get => _showExposureNumber; set => _showExposureNumber = value; }
        public bool ShowExposureString { get => _showExposureString; set => _showExposureString = value; }
        public bool ShowApertureNumber { get => _showApertureNumber; set => _showApertureNumber = value; }
        public bool ShowApertureString { get => _showApertureString; set => _showApertureString = value; }
        public bool ShowKeywords { get => _showKeywords; set => _showKeywords = value; }
        public bool ShowNotes { get => _showNotes; set => _showNotes = value; }
        public bool ShowLatitude { get => _showLatitude; set => _showLatitude = value; }
        public bool ShowLongitude { get => _showLongitude; set => _showLongitude = value; }
        public bool ShowAltitude { get => _showAltitude; set => _showAltitude = value; }
        public bool ShowAltitudeRef { get => _showAltitudeRef; set => _showAltitudeRef = value; }
        public bool ShowDirection { get => _showDirection; set => _showDirection = value; }
        public bool ShowDirectionRef { get => _showDirectionRef; set => _showDirectionRef = value; }
        public bool ShowTrack { get => _showTrack; set => _showTrack = value; }
        public bool ShowZoomLevel { get => _showZoomLevel; set => _showZoomLevel = value; }
        public bool ShowMapType { get => _showMapType; set => _showMapType = value; }
        public bool ShowHeadline { get => _showHeadline; set => _showHeadline = value; }
        public bool ShowIPTCSubjectCode { get => _showIPTCSubjectCode; set => _showIPTCSubjectCode = value; }
        public bool ShowDescriptionWriter { get => _showDescriptionWriter; set => _showDescriptionWriter = value; }
        public bool ShowDateCreated { get => _showDateCreated; set => _showDateCreated = value; }
        public bool ShowIPTCScene { get => _showIPTCScene; set => _showIPTCScene = value; }
        /// <summary>
        /// ShowImgLocation and ShowImageLocation below are separate properties over separate
        /// fields, so code that reads one will not see a value set through the other.
        /// </summary>
        public bool ShowImgLocation { get => _showImgLocation; set => _showImgLocation = value; }
        public bool ShowImgCity { get => _showImgCity; set => _showImgCity = value; }
        public bool ShowImgStateProvince { get => _showImgStateProvince; set => _showImgStateProvince = value; }
        public bool ShowImgCountry { get => _showImgCountry; set => _showImgCountry = value; }
        public bool ShowImgISOCountryCode { get => _showImgISOCountryCode; set => _showImgISOCountryCode = value; }
        public bool ShowCreatorsJobTitle { get => _showCreatorsJobTitle; set => _showCreatorsJobTitle = value; }
        public bool ShowCreatorsAddress { get => _showCreatorsAddress; set => _showCreatorsAddress = value; }
        public bool ShowCreatorsCity { get => _showCreatorsCity; set => _showCreatorsCity = value; }
        public bool ShowCreatorsStateProvince { get => _showCreatorsStateProvince; set => _showCreatorsStateProvince = value; }
        public bool ShowCreatorsPostalCode { get => _showCreatorsPostalCode; set => _showCreatorsPostalCode = value; }
        public bool ShowCreatorsCountry { get => _showCreatorsCountry; set => _showCreatorsCountry = value; }
        public bool ShowCreatorsPhones { get => _showCreatorsPhones; set => _showCreatorsPhones = value; }
        public bool ShowCreatorsEmails { get => _showCreatorsEmails; set => _showCreatorsEmails = value; }
        public bool ShowCreatorsWebsites { get => _showCreatorsWebsites; set => _showCreatorsWebsites = value; }
        public bool ShowJobIdentifier { get => _showJobIdentifier; set => _showJobIdentifier = value; }
        public bool ShowInstructions { get => _showInstructions; set => _showInstructions = value; }
        public bool ShowProvider { get => _showProvider; set => _showProvider = value; }
        public bool ShowSource { get => _showSource; set => _showSource = value; }
        public bool ShowCopyrightNotice { get => _showCopyrightNotice; set => _showCopyrightNotice = value; }
        public bool ShowRightsUsageTerms { get => _showRightsUsageTerms; set => _showRightsUsageTerms = value; }
        public bool ShowUrgency { get => _showUrgency; set => _showUrgency = value; }
        public bool ShowCategory { get => _showCategory; set => _showCategory = value; }
        public bool ShowCategoriesSupp { get => _showCategoriesSupp; set => _showCategoriesSupp = value; }
        /// <summary>
        /// Because ShowImageLocation is independent of ShowImgLocation above, switching either one
        /// on leaves the other at its own stored value.
        /// </summary>
        public bool ShowImageLocation { get => _showImageLocation; set => _showImageLocation = value; }
        public bool ShowImageState { get => _showImageState; set => _showImageState = value; }
        public bool ShowFileSize { get => _showFileSize; set => _showFileSize = value; }
    }
}
