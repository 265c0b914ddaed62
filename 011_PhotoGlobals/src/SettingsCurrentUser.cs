/*
 * Exposes per-user application preferences as static properties that read from and write to
 * PhotoGlobals.Properties.Settings.Default. Nearly every property follows one pattern: the getter
 * returns the stored value, and the setter assigns the new value and then persists it at once
 * through SaveSettings. Each assignment therefore causes its own save, and reads always see the
 * latest in-memory value even when the save failed. A few members depart from this pattern.
 * AppInitialized saves without the exception guard. REG_TrialKey and GhostScriptCmd_EPSAI have no
 * setter. LoginRememberedPassword encrypts on write and decrypts on read through DBGEncryption.
 */
using System;
using System.Windows.Forms;

namespace PhotoGlobals
{
    /// <summary>
    /// Holds no fields of its own, and all its members are static. Every property reads
    /// PhotoGlobals.Properties.Settings.Default on each access, so there is no cached copy that
    /// could drift from the settings object. A value assigned here is visible to any other code
    /// reading the same settings.
    /// </summary>
    public class SettingsCurrentUser
    {
        public static void Init()
        {
        }

        /// <summary>
        /// Shared persistence step for almost every setter. It runs after the new value has already
        /// been assigned, so the in-memory setting keeps the new value whether or not the save
        /// succeeds.
        /// </summary>
        private static void SaveSettings()
        {
            // Any exception from the save is caught here, so a failed write never reaches the code
            // that assigned the property. For example, if persistence throws while
            // ShowQuickViewCards is being set to true, the getter still returns true for the rest
            // of the session, and only a log entry records the failure.
            try
            {
                Globals.g_settings.Save();
            }
            catch (System.Exception ex)
            {
                // Only ex.Message is passed to DBGLogging.Log. The exception type, stack trace and
                // inner exceptions are not recorded.
                DBGLogging.Log("SettingsCurrentUser caught an exception on Globals.g_settings.Save().  Message:" + ex.Message);
            }
        }


        #region AUTOGENREATED CODE Class SettingsCurrentUser

        /// <summary>
        /// Unlike the setters below, this setter calls Globals.g_settings.Save() directly rather
        /// than through SaveSettings. An exception from the save therefore reaches the caller. The
        /// new value has already been assigned by then and remains in memory.
        /// </summary>
        public static bool AppInitialized { get { return PhotoGlobals.Properties.Settings.Default.AppInitialized; } set { PhotoGlobals.Properties.Settings.Default.AppInitialized = value; Globals.g_settings.Save(); } }

        /// <summary>
        /// The public name differs from the settings key it wraps, ShowQuickCards. Renaming either
        /// side must keep this mapping. From here on, each setter writes the value and then calls
        /// SaveSettings, so changing three options in a row triggers three separate saves.
        /// </summary>
        public static bool ShowQuickViewCards { get { return PhotoGlobals.Properties.Settings.Default.ShowQuickCards; } set { PhotoGlobals.Properties.Settings.Default.ShowQuickCards = value; SaveSettings(); } }
        /// <summary>
        /// Stored independently of ShowQuickViewCards. Nothing here links the two flags, so either
        /// can be true while the other is false.
        /// </summary>
        public static bool ShowQuickCardsForFolders { get { return PhotoGlobals.Properties.Settings.Default.ShowQuickCardsForFolders; } set { PhotoGlobals.Properties.Settings.Default.ShowQuickCardsForFolders = value; SaveSettings(); } }
        /// <summary>
        /// Stored as given with no range check. Zero or a negative count is saved unchanged, and
        /// any interpretation is left to the code that reads it.
        /// </summary>
        public static int EmailImageWarningCount { get { return PhotoGlobals.Properties.Settings.Default.EmailImageWarningCount; } set { PhotoGlobals.Properties.Settings.Default.EmailImageWarningCount = value; SaveSettings(); } }
        /// <summary>
        /// Any int is accepted and saved, including 0 or negative values. Code that sizes
        /// thumbnails from this value has to cope with whatever was stored.
        /// </summary>
        public static int ThumbsSizeMultiplier { get { return PhotoGlobals.Properties.Settings.Default.ThumbsSizeMultiplier; } set { PhotoGlobals.Properties.Settings.Default.ThumbsSizeMultiplier = value; SaveSettings(); } }
        /// <summary>
        /// Plain flag that is read through on every access. A change made here is seen by the next
        /// read without any reload.
        /// </summary>
        public static bool ShowThumbsWhileReading { get { return PhotoGlobals.Properties.Settings.Default.ShowThumbsWhileReading; } set { PhotoGlobals.Properties.Settings.Default.ShowThumbsWhileReading = value; SaveSettings(); } }

        /// <summary>
        /// The sort field and the sort order (next line) are separate settings with separate saves.
        /// Between the two assignments the stored state pairs the new field with the old order. If
        /// the second save fails, that mixed pair is what remains on disk.
        /// </summary>
        public static string ThumbsSortByField { get { return PhotoGlobals.Properties.Settings.Default.ThumbsSortByField; } set { PhotoGlobals.Properties.Settings.Default.ThumbsSortByField = value; SaveSettings(); } }
        /// <summary>
        /// The string is stored verbatim. No check is made that it matches a known order value, so
        /// an empty or unexpected string is saved as is.
        /// </summary>
        public static string ThumbsSortOrder { get { return PhotoGlobals.Properties.Settings.Default.ThumbsSortOrder; } set { PhotoGlobals.Properties.Settings.Default.ThumbsSortOrder = value; SaveSettings(); } }

        /// <summary>
        /// The path is saved exactly as given. Nothing here checks that the folder or file exists
        /// or that the path is well formed.
        /// </summary>
        public static string RptSavePDFFilePath { get { return PhotoGlobals.Properties.Settings.Default.RptSavePDFFilePath; } set { PhotoGlobals.Properties.Settings.Default.RptSavePDFFilePath = value; SaveSettings(); } }

        /// <summary>
        /// The header graphic path and its horizontal position (next line) are independent
        /// settings. Clearing the path does not reset the position.
        /// </summary>
        public static string RptHdrGraphicFilePath { get { return PhotoGlobals.Properties.Settings.Default.RptHdrGraphicFilePath; } set { PhotoGlobals.Properties.Settings.Default.RptHdrGraphicFilePath = value; SaveSettings(); } }
        /// <summary>
        /// The int is stored without range or enum checks. The meaning of each value is decided by
        /// the report code that reads it.
        /// </summary>
        public static int RptHdrGraphicHorzPos { get { return PhotoGlobals.Properties.Settings.Default.RptHdrGraphicHorzPos; } set { PhotoGlobals.Properties.Settings.Default.RptHdrGraphicHorzPos = value; SaveSettings(); } }

        /// <summary>
        /// Footer counterpart of RptHdrGraphicFilePath. The path is saved unchanged and is
        /// independent of RptFtrGraphicHorzPos.
        /// </summary>
        public static string RptFtrGraphicFilePath { get { return PhotoGlobals.Properties.Settings.Default.RptFtrGraphicFilePath; } set { PhotoGlobals.Properties.Settings.Default.RptFtrGraphicFilePath = value; SaveSettings(); } }
        /// <summary>
        /// Stored with no validation, like the header position. Header and footer positions are
        /// kept separately, so setting one does not affect the other.
        /// </summary>
        public static int RptFtrGraphicHorzPos { get { return PhotoGlobals.Properties.Settings.Default.RptFtrGraphicHorzPos; } set { PhotoGlobals.Properties.Settings.Default.RptFtrGraphicHorzPos = value; SaveSettings(); } }

        /// <summary>
        /// Plain report flag. Its effect on existing files depends entirely on the report code that
        /// consults it.
        /// </summary>
        public static bool RptAutoOverrideFile { get { return PhotoGlobals.Properties.Settings.Default.RptAutoOverrideFile; } set { PhotoGlobals.Properties.Settings.Default.RptAutoOverrideFile = value; SaveSettings(); } }
        public static bool RptPreviewMode { get { return PhotoGlobals.Properties.Settings.Default.RptPreviewMode; } set { PhotoGlobals.Properties.Settings.Default.RptPreviewMode = value; SaveSettings(); } }
        public static bool RptOrderedColumns { get { return PhotoGlobals.Properties.Settings.Default.RptOrderedColumns; } set { PhotoGlobals.Properties.Settings.Default.RptOrderedColumns = value; SaveSettings(); } }
        /// <summary>
        /// Font choice is held as an int rather than a font object. Any int is saved, and mapping
        /// it to a real font happens wherever the value is read.
        /// </summary>
        public static int RptFont { get { return PhotoGlobals.Properties.Settings.Default.RptFont; } set { PhotoGlobals.Properties.Settings.Default.RptFont = value; SaveSettings(); } }
        /// <summary>
        /// Saved without bounds. A zero or negative size is stored as given.
        /// </summary>
        public static int RptFontSize { get { return PhotoGlobals.Properties.Settings.Default.RptFontSize; } set { PhotoGlobals.Properties.Settings.Default.RptFontSize = value; SaveSettings(); } }
        public static bool RptFirstImgForRptSummaryData { get { return PhotoGlobals.Properties.Settings.Default.RptFirstImgForRptSummaryData; } set { PhotoGlobals.Properties.Settings.Default.RptFirstImgForRptSummaryData = value; SaveSettings(); } }
        public static bool RptShowPageNumsInFooter { get { return PhotoGlobals.Properties.Settings.Default.RptShowPageNumsInFooter; } set { PhotoGlobals.Properties.Settings.Default.RptShowPageNumsInFooter = value; SaveSettings(); } }
        /// <summary>
        /// Independent of RptOrderedColumns. Both flags are stored separately, and nothing here
        /// resolves a conflict between them.
        /// </summary>
        public static bool RptUseCustomFldForOrder { get { return PhotoGlobals.Properties.Settings.Default.RptUseCustomFldForOrder; } set { PhotoGlobals.Properties.Settings.Default.RptUseCustomFldForOrder = value; SaveSettings(); } }

        /// <summary>
        /// The header line, footer line and between-image line flags (this and the next two
        /// properties) are three independent booleans, each saved on its own assignment.
        /// </summary>
        public static bool RptShowHdrLine { get { return PhotoGlobals.Properties.Settings.Default.RptShowHdrLine; } set { PhotoGlobals.Properties.Settings.Default.RptShowHdrLine = value; SaveSettings(); } }
        public static bool RptShowFtrLine { get { return PhotoGlobals.Properties.Settings.Default.RptShowFtrLine; } set { PhotoGlobals.Properties.Settings.Default.RptShowFtrLine = value; SaveSettings(); } }
        public static bool RptShowBodyLinesBetweenImgs { get { return PhotoGlobals.Properties.Settings.Default.RptShowBodyLinesBetweenImgs; } set { PhotoGlobals.Properties.Settings.Default.RptShowBodyLinesBetweenImgs = value; SaveSettings(); } }

        /// <summary>
        /// First of the report-header inclusion flags. This block and the Exif and file flags after
        /// it hold 46 booleans. The Email*Inc* block further down has the same 46 suffixes in the
        /// same order. To keep the two lists parallel, a new field needs a flag in both blocks and
        /// a matching key in the settings store.
        /// </summary>
        public static bool RptHdrIncPrimary_DBG_Data { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncPrimary_DBG_Data; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncPrimary_DBG_Data = value; SaveSettings(); } }
        public static bool RptHdrIncDataTitle { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataTitle; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataTitle = value; SaveSettings(); } }
        public static bool RptHdrIncDataAuthor { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataAuthor; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataAuthor = value; SaveSettings(); } }
        public static bool RptHdrIncDataSubject { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataSubject; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataSubject = value; SaveSettings(); } }
        public static bool RptHdrIncDataKeywords { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataKeywords; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataKeywords = value; SaveSettings(); } }
        public static bool RptHdrIncDataNotes { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataNotes; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataNotes = value; SaveSettings(); } }
        public static bool RptHdrIncDataDesc { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDataDesc; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDataDesc = value; SaveSettings(); } }
        public static bool RptHdrIncIPTC_Contact { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Contact; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Contact = value; SaveSettings(); } }
        public static bool RptHdrIncHeadline { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncHeadline; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncHeadline = value; SaveSettings(); } }
        public static bool RptHdrIncIPTC_Subject_Code { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Subject_Code; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Subject_Code = value; SaveSettings(); } }
        public static bool RptHdrIncDescWriter { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncDescWriter; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncDescWriter = value; SaveSettings(); } }
        public static bool RptHdrIncIPTC_Image { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Image; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Image = value; SaveSettings(); } }
        /// <summary>
        /// The Img_ prefixed flags form one run of related toggles. Each is still a separate
        /// setting with its own save, so toggling the whole group costs one save per flag.
        /// </summary>
        public static bool RptHdrIncImg_Date_Created { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Date_Created; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Date_Created = value; SaveSettings(); } }
        public static bool RptHdrIncImg_IPTC_Scene { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_IPTC_Scene; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_IPTC_Scene = value; SaveSettings(); } }
        public static bool RptHdrIncImg_Location { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Location; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Location = value; SaveSettings(); } }
        public static bool RptHdrIncImg_City { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_City; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_City = value; SaveSettings(); } }
        public static bool RptHdrIncImg_StateProv { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_StateProv; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_StateProv = value; SaveSettings(); } }
        public static bool RptHdrIncImg_Country { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Country; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_Country = value; SaveSettings(); } }
        public static bool RptHdrIncImg_ISO_Country_Code { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_ISO_Country_Code; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncImg_ISO_Country_Code = value; SaveSettings(); } }
        public static bool RptHdrIncIPTC_Content { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Content; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Content = value; SaveSettings(); } }
        /// <summary>
        /// Start of the Creators_ prefixed run of nine flags, ending with Creators_Websites. Each
        /// has a same-named Email counterpart further down.
        /// </summary>
        public static bool RptHdrIncCreators_Job_Title { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Job_Title; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Job_Title = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Address { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Address; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Address = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_City { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_City; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_City = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_StateProv { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_StateProv; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_StateProv = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Postal_Code { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Postal_Code; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Postal_Code = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Country { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Country; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Country = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Phones { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Phones; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Phones = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Emails { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Emails; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Emails = value; SaveSettings(); } }
        public static bool RptHdrIncCreators_Websites { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Websites; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCreators_Websites = value; SaveSettings(); } }
        /// <summary>
        /// The remaining header flags up to Rights_Usage_Terms are stored one to one, like the
        /// rest. No property derives its value from another.
        /// </summary>
        public static bool RptHdrIncIPTC_Status { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Status; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncIPTC_Status = value; SaveSettings(); } }
        public static bool RptHdrIncJob_Identifier { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncJob_Identifier; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncJob_Identifier = value; SaveSettings(); } }
        public static bool RptHdrIncInstructions { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncInstructions; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncInstructions = value; SaveSettings(); } }
        public static bool RptHdrIncProvider { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncProvider; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncProvider = value; SaveSettings(); } }
        public static bool RptHdrIncSource { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncSource; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncSource = value; SaveSettings(); } }
        public static bool RptHdrIncCopyright_notice { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncCopyright_notice; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncCopyright_notice = value; SaveSettings(); } }
        public static bool RptHdrIncRights_Usage_Terms { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncRights_Usage_Terms; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncRights_Usage_Terms = value; SaveSettings(); } }

        /// <summary>
        /// Exif flags, eight in all from Camera through Flash. They are followed by the Filename
        /// and Filesize flags, which close the report-header block.
        /// </summary>
        public static bool RptHdrIncExifCamera { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifCamera; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifCamera = value; SaveSettings(); } }
        public static bool RptHdrIncExifDateTaken { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifDateTaken; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifDateTaken = value; SaveSettings(); } }
        public static bool RptHdrIncExifSize { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifSize; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifSize = value; SaveSettings(); } }
        public static bool RptHdrIncExifExposure { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifExposure; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifExposure = value; SaveSettings(); } }
        public static bool RptHdrIncExifFNumber { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifFNumber; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifFNumber = value; SaveSettings(); } }
        public static bool RptHdrIncExifAperture { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifAperture; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifAperture = value; SaveSettings(); } }
        public static bool RptHdrIncExifISO { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifISO; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifISO = value; SaveSettings(); } }
        public static bool RptHdrIncExifFlash { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncExifFlash; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncExifFlash = value; SaveSettings(); } }
        /// <summary>
        /// Filename and Filesize end the report list. Their Email counterparts, EmailIncFilename
        /// and EmailIncFilesize, end the email list in the same position.
        /// </summary>
        public static bool RptHdrIncFilename { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncFilename; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncFilename = value; SaveSettings(); } }
        public static bool RptHdrIncFilesize { get { return PhotoGlobals.Properties.Settings.Default.RptHdrIncFilesize; } set { PhotoGlobals.Properties.Settings.Default.RptHdrIncFilesize = value; SaveSettings(); } }

        /// <summary>
        /// Size for emailed images, stored as an int with no range check. It sits beside
        /// EmailOriginalSize, and nothing here decides which of the two wins.
        /// </summary>
        public static int EmailImgSize { get { return PhotoGlobals.Properties.Settings.Default.EmailImgSize; } set { PhotoGlobals.Properties.Settings.Default.EmailImgSize = value; SaveSettings(); } }

        /// <summary>
        /// Stored independently of EmailImgSize. Setting this flag does not clear or change the
        /// size value.
        /// </summary>
        public static bool EmailOriginalSize { get { return PhotoGlobals.Properties.Settings.Default.EmailOriginalSize; } set { PhotoGlobals.Properties.Settings.Default.EmailOriginalSize = value; SaveSettings(); } }
        /// <summary>
        /// Start of the email inclusion flags, in the same order and with the same suffixes as the
        /// Rpt*Inc* block. The two sets are stored separately, so report and email can include
        /// different fields.
        /// </summary>
        public static bool EmailIncPrimary_DBG_Data { get { return PhotoGlobals.Properties.Settings.Default.EmailIncPrimary_DBG_Data; } set { PhotoGlobals.Properties.Settings.Default.EmailIncPrimary_DBG_Data = value; SaveSettings(); } }
        public static bool EmailIncDataTitle { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataTitle; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataTitle = value; SaveSettings(); } }
        public static bool EmailIncDataAuthor { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataAuthor; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataAuthor = value; SaveSettings(); } }
        public static bool EmailIncDataSubject { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataSubject; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataSubject = value; SaveSettings(); } }
        public static bool EmailIncDataKeywords { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataKeywords; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataKeywords = value; SaveSettings(); } }
        public static bool EmailIncDataNotes { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataNotes; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataNotes = value; SaveSettings(); } }
        public static bool EmailIncDataDesc { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDataDesc; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDataDesc = value; SaveSettings(); } }
        public static bool EmailIncIPTC_Contact { get { return PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Contact; } set { PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Contact = value; SaveSettings(); } }
        public static bool EmailIncHeadline { get { return PhotoGlobals.Properties.Settings.Default.EmailIncHeadline; } set { PhotoGlobals.Properties.Settings.Default.EmailIncHeadline = value; SaveSettings(); } }
        public static bool EmailIncIPTC_Subject_Code { get { return PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Subject_Code; } set { PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Subject_Code = value; SaveSettings(); } }
        public static bool EmailIncDescWriter { get { return PhotoGlobals.Properties.Settings.Default.EmailIncDescWriter; } set { PhotoGlobals.Properties.Settings.Default.EmailIncDescWriter = value; SaveSettings(); } }
        public static bool EmailIncIPTC_Image { get { return PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Image; } set { PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Image = value; SaveSettings(); } }
        /// <summary>
        /// The Img_ run for email mirrors the report one. Flags here change only what is saved
        /// under the Email keys.
        /// </summary>
        public static bool EmailIncImg_Date_Created { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_Date_Created; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_Date_Created = value; SaveSettings(); } }
        public static bool EmailIncImg_IPTC_Scene { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_IPTC_Scene; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_IPTC_Scene = value; SaveSettings(); } }
        public static bool EmailIncImg_Location { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_Location; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_Location = value; SaveSettings(); } }
        public static bool EmailIncImg_City { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_City; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_City = value; SaveSettings(); } }
        public static bool EmailIncImg_StateProv { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_StateProv; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_StateProv = value; SaveSettings(); } }
        public static bool EmailIncImg_Country { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_Country; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_Country = value; SaveSettings(); } }
        public static bool EmailIncImg_ISO_Country_Code { get { return PhotoGlobals.Properties.Settings.Default.EmailIncImg_ISO_Country_Code; } set { PhotoGlobals.Properties.Settings.Default.EmailIncImg_ISO_Country_Code = value; SaveSettings(); } }
        public static bool EmailIncIPTC_Content { get { return PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Content; } set { PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Content = value; SaveSettings(); } }
        /// <summary>
        /// Email counterparts of the Creators_ report flags. They are independent of the report
        /// settings with the same suffix.
        /// </summary>
        public static bool EmailIncCreators_Job_Title { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Job_Title; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Job_Title = value; SaveSettings(); } }
        public static bool EmailIncCreators_Address { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Address; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Address = value; SaveSettings(); } }
        public static bool EmailIncCreators_City { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_City; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_City = value; SaveSettings(); } }
        public static bool EmailIncCreators_StateProv { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_StateProv; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_StateProv = value; SaveSettings(); } }
        public static bool EmailIncCreators_Postal_Code { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Postal_Code; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Postal_Code = value; SaveSettings(); } }
        public static bool EmailIncCreators_Country { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Country; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Country = value; SaveSettings(); } }
        public static bool EmailIncCreators_Phones { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Phones; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Phones = value; SaveSettings(); } }
        public static bool EmailIncCreators_Emails { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Emails; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Emails = value; SaveSettings(); } }
        public static bool EmailIncCreators_Websites { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Websites; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCreators_Websites = value; SaveSettings(); } }
        public static bool EmailIncIPTC_Status { get { return PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Status; } set { PhotoGlobals.Properties.Settings.Default.EmailIncIPTC_Status = value; SaveSettings(); } }
        public static bool EmailIncJob_Identifier { get { return PhotoGlobals.Properties.Settings.Default.EmailIncJob_Identifier; } set { PhotoGlobals.Properties.Settings.Default.EmailIncJob_Identifier = value; SaveSettings(); } }
        public static bool EmailIncInstructions { get { return PhotoGlobals.Properties.Settings.Default.EmailIncInstructions; } set { PhotoGlobals.Properties.Settings.Default.EmailIncInstructions = value; SaveSettings(); } }
        public static bool EmailIncProvider { get { return PhotoGlobals.Properties.Settings.Default.EmailIncProvider; } set { PhotoGlobals.Properties.Settings.Default.EmailIncProvider = value; SaveSettings(); } }
        public static bool EmailIncSource { get { return PhotoGlobals.Properties.Settings.Default.EmailIncSource; } set { PhotoGlobals.Properties.Settings.Default.EmailIncSource = value; SaveSettings(); } }
        public static bool EmailIncCopyright_notice { get { return PhotoGlobals.Properties.Settings.Default.EmailIncCopyright_notice; } set { PhotoGlobals.Properties.Settings.Default.EmailIncCopyright_notice = value; SaveSettings(); } }
        public static bool EmailIncRights_Usage_Terms { get { return PhotoGlobals.Properties.Settings.Default.EmailIncRights_Usage_Terms; } set { PhotoGlobals.Properties.Settings.Default.EmailIncRights_Usage_Terms = value; SaveSettings(); } }
        /// <summary>
        /// Email Exif flags, eight from Camera through Flash, followed by Filename and Filesize.
        /// This completes the 46-flag list matching the report block.
        /// </summary>
        public static bool EmailIncExifCamera { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifCamera; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifCamera = value; SaveSettings(); } }
        public static bool EmailIncExifDateTaken { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifDateTaken; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifDateTaken = value; SaveSettings(); } }
        public static bool EmailIncExifSize { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifSize; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifSize = value; SaveSettings(); } }
        public static bool EmailIncExifExposure { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifExposure; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifExposure = value; SaveSettings(); } }
        public static bool EmailIncExifFNumber { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifFNumber; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifFNumber = value; SaveSettings(); } }
        public static bool EmailIncExifAperture { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifAperture; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifAperture = value; SaveSettings(); } }
        public static bool EmailIncExifISO { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifISO; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifISO = value; SaveSettings(); } }
        public static bool EmailIncExifFlash { get { return PhotoGlobals.Properties.Settings.Default.EmailIncExifFlash; } set { PhotoGlobals.Properties.Settings.Default.EmailIncExifFlash = value; SaveSettings(); } }
        public static bool EmailIncFilename { get { return PhotoGlobals.Properties.Settings.Default.EmailIncFilename; } set { PhotoGlobals.Properties.Settings.Default.EmailIncFilename = value; SaveSettings(); } }
        public static bool EmailIncFilesize { get { return PhotoGlobals.Properties.Settings.Default.EmailIncFilesize; } set { PhotoGlobals.Properties.Settings.Default.EmailIncFilesize = value; SaveSettings(); } }

        /// <summary>
        /// Stored independently of the four advanced options that follow. Nothing here makes them
        /// depend on this flag, so they keep their values while it is false.
        /// </summary>
        public static bool EmailAdvUseAdvOptions { get { return PhotoGlobals.Properties.Settings.Default.EmailAdvUseAdvOptions; } set { PhotoGlobals.Properties.Settings.Default.EmailAdvUseAdvOptions = value; SaveSettings(); } }
        /// <summary>
        /// Plain flag saved on assignment. How it combines with the other advanced options is
        /// decided by the code that reads them.
        /// </summary>
        public static bool EmailAdvAddAsAttachmentsInstead { get { return PhotoGlobals.Properties.Settings.Default.EmailAdvAddAsAttachmentsInstead; } set { PhotoGlobals.Properties.Settings.Default.EmailAdvAddAsAttachmentsInstead = value; SaveSettings(); } }

        /// <summary>
        /// EmailAdvExcludeData, EmailAdvIncludeOriginal and EmailAdvIncludeOriginalAsJpg are three
        /// separate booleans. Setting one never changes the others.
        /// </summary>
        public static bool EmailAdvExcludeData { get { return PhotoGlobals.Properties.Settings.Default.EmailAdvExcludeData; } set { PhotoGlobals.Properties.Settings.Default.EmailAdvExcludeData = value; SaveSettings(); } }
        public static bool EmailAdvIncludeOriginal { get { return PhotoGlobals.Properties.Settings.Default.EmailAdvIncludeOriginal; } set { PhotoGlobals.Properties.Settings.Default.EmailAdvIncludeOriginal = value; SaveSettings(); } }
        /// <summary>
        /// Kept separate from EmailAdvIncludeOriginal. Both can be stored as true or as false at
        /// the same time.
        /// </summary>
        public static bool EmailAdvIncludeOriginalAsJpg { get { return PhotoGlobals.Properties.Settings.Default.EmailAdvIncludeOriginalAsJpg; } set { PhotoGlobals.Properties.Settings.Default.EmailAdvIncludeOriginalAsJpg = value; SaveSettings(); } }

        /// <summary>
        /// Single flag saved on every assignment. Its value persists across runs like the other
        /// settings.
        /// </summary>
        public static bool EmailUsingWebmail { get { return PhotoGlobals.Properties.Settings.Default.EmailUsingWebmail; } set { PhotoGlobals.Properties.Settings.Default.EmailUsingWebmail = value; SaveSettings(); } }

        /// <summary>
        /// Plain flag read through on each access.
        /// </summary>
        public static bool ShowHTMLFieldsIfBlank { get { return PhotoGlobals.Properties.Settings.Default.ShowHTMLFieldsIfBlank; } set { PhotoGlobals.Properties.Settings.Default.ShowHTMLFieldsIfBlank = value; SaveSettings(); } }

        #region Add/Conv Images Tab

        /// <summary>
        /// A report flag that sits in the conversion region. Regions only group code in the editor
        /// and have no effect on behaviour.
        /// </summary>
        public static bool RptSingleImgPerPage { get { return PhotoGlobals.Properties.Settings.Default.RptSingleImgPerPage; } set { PhotoGlobals.Properties.Settings.Default.RptSingleImgPerPage = value; SaveSettings(); } }

        /// <summary>
        /// First of nine ConvEmail_ settings: target folder, location type, folder mirroring, size
        /// type, standard size, custom width and height, output format and JPEG quality. The folder
        /// string is saved without any existence check.
        /// </summary>
        public static string ConvEmail_LocFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_LocFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_LocFolder = value; SaveSettings(); } }
        /// <summary>
        /// Location type is an int with no mapping or validation here. Any value is stored.
        /// </summary>
        public static int ConvEmail_LocType { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_LocType; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_LocType = value; SaveSettings(); } }
        public static bool ConvEmail_MirrorFolderStruct { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_MirrorFolderStruct; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_MirrorFolderStruct = value; SaveSettings(); } }

        /// <summary>
        /// Size type, standard size choice and the custom width and height are four independent
        /// ints. A custom width is kept even while the size type selects something else.
        /// </summary>
        public static int ConvEmail_SizeType { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_SizeType; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_SizeType = value; SaveSettings(); } }
        public static int ConvEmail_StdSizeChosen { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_StdSizeChosen; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_StdSizeChosen = value; SaveSettings(); } }
        public static int ConvEmail_CustomWidth { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_CustomWidth; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_CustomWidth = value; SaveSettings(); } }
        public static int ConvEmail_CustomHeight { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_CustomHeight; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_CustomHeight = value; SaveSettings(); } }
        /// <summary>
        /// The output format is a free string. It is saved unchanged, including empty.
        /// </summary>
        public static string ConvEmail_OutputFormat { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_OutputFormat; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_OutputFormat = value; SaveSettings(); } }
        /// <summary>
        /// Quality is stored as given with no clamping. An out-of-range number is saved as is.
        /// </summary>
        public static int ConvEmail_JpgQty { get { return PhotoGlobals.Properties.Settings.Default.ConvEmail_JpgQty; } set { PhotoGlobals.Properties.Settings.Default.ConvEmail_JpgQty = value; SaveSettings(); } }



        #region Web Images (Add Images)

        /// <summary>
        /// The ConvWebImg_ group has the same shape as ConvEmail_ but no StdSizeChosen setting. It
        /// has eight properties in all.
        /// </summary>
        public static string ConvWebImg_LocFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_LocFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_LocFolder = value; SaveSettings(); } }
        public static int ConvWebImg_LocType { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_LocType; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_LocType = value; SaveSettings(); } }
        public static bool ConvWebImg_MirrorFolderStruct { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_MirrorFolderStruct; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_MirrorFolderStruct = value; SaveSettings(); } }

        /// <summary>
        /// Size type and the custom dimensions are stored separately and are not checked against
        /// each other.
        /// </summary>
        public static int ConvWebImg_SizeType { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_SizeType; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_SizeType = value; SaveSettings(); } }
        public static int ConvWebImg_CustomWidth { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_CustomWidth; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_CustomWidth = value; SaveSettings(); } }
        public static int ConvWebImg_CustomHeight { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_CustomHeight; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_CustomHeight = value; SaveSettings(); } }
        public static string ConvWebImg_OutputFormat { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_OutputFormat; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_OutputFormat = value; SaveSettings(); } }
        /// <summary>
        /// Quality int saved without bounds, like the other JpgQty settings.
        /// </summary>
        public static int ConvWebImg_JpgQty { get { return PhotoGlobals.Properties.Settings.Default.ConvWebImg_JpgQty; } set { PhotoGlobals.Properties.Settings.Default.ConvWebImg_JpgQty = value; SaveSettings(); } }
        #endregion

        #region Web Thumbnails (Add Images)

        /// <summary>
        /// The ConvWebThm_ group matches the ConvWebImg_ layout, also without StdSizeChosen. Its
        /// values are stored separately, so thumbnails and images can be converted differently.
        /// </summary>
        public static string ConvWebThm_LocFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_LocFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_LocFolder = value; SaveSettings(); } }
        public static int ConvWebThm_LocType { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_LocType; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_LocType = value; SaveSettings(); } }
        public static bool ConvWebThm_MirrorFolderStruct { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_MirrorFolderStruct; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_MirrorFolderStruct = value; SaveSettings(); } }

        /// <summary>
        /// Each of these ints is saved exactly as given, with no range check.
        /// </summary>
        public static int ConvWebThm_SizeType { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_SizeType; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_SizeType = value; SaveSettings(); } }
        public static int ConvWebThm_CustomWidth { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_CustomWidth; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_CustomWidth = value; SaveSettings(); } }
        public static int ConvWebThm_CustomHeight { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_CustomHeight; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_CustomHeight = value; SaveSettings(); } }
        public static string ConvWebThm_OutputFormat { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_OutputFormat; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_OutputFormat = value; SaveSettings(); } }
        public static int ConvWebThm_JpgQty { get { return PhotoGlobals.Properties.Settings.Default.ConvWebThm_JpgQty; } set { PhotoGlobals.Properties.Settings.Default.ConvWebThm_JpgQty = value; SaveSettings(); } }
        #endregion

        #region Offline Slide Show (Add Images)

        /// <summary>
        /// The ConvOffline_ group includes StdSizeChosen, like ConvEmail_. CustomHeight is declared
        /// before CustomWidth, which changes nothing because every property is independent.
        /// </summary>
        public static string ConvOffline_LocFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_LocFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_LocFolder = value; SaveSettings(); } }
        public static int ConvOffline_LocType { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_LocType; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_LocType = value; SaveSettings(); } }
        public static bool ConvOffline_MirrorFolderStruct { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_MirrorFolderStruct; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_MirrorFolderStruct = value; SaveSettings(); } }

        /// <summary>
        /// Size type, standard size and custom dimensions are four separate ints with separate
        /// saves.
        /// </summary>
        public static int ConvOffline_SizeType { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_SizeType; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_SizeType = value; SaveSettings(); } }
        public static int ConvOffline_StdSizeChosen { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_StdSizeChosen; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_StdSizeChosen = value; SaveSettings(); } }
        public static int ConvOffline_CustomHeight { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_CustomHeight; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_CustomHeight = value; SaveSettings(); } }
        public static int ConvOffline_CustomWidth { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_CustomWidth; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_CustomWidth = value; SaveSettings(); } }
        public static string ConvOffline_OutputFormat { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_OutputFormat; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_OutputFormat = value; SaveSettings(); } }
        /// <summary>
        /// Quality stored unchanged. Zero or negative values are not rejected.
        /// </summary>
        public static int ConvOffline_JpgQty { get { return PhotoGlobals.Properties.Settings.Default.ConvOffline_JpgQty; } set { PhotoGlobals.Properties.Settings.Default.ConvOffline_JpgQty = value; SaveSettings(); } }
        #endregion
        #endregion

        /// <summary>
        /// Remembered tab indexes for the settings and logical views. They are saved as ints
        /// without checking that the index still exists, so a stored 5 is returned even when fewer
        /// tabs are shown.
        /// </summary>
        public static int LoadMem_AppSettings_Tab { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_AppSettings_Tab; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_AppSettings_Tab = value; SaveSettings(); } }
        public static int LoadMem_LogicalView_Tab { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_LogicalView_Tab; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_LogicalView_Tab = value; SaveSettings(); } }

        /// <summary>
        /// Window placement is kept as an opaque string. It is saved verbatim, and parsing happens
        /// wherever it is read.
        /// </summary>
        public static string LoadMem_SingleView_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_SingleView_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_SingleView_PosAndSize = value; SaveSettings(); } }
        public static string LoadMem_NavBar_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_NavBar_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_NavBar_PosAndSize = value; SaveSettings(); } }
        /// <summary>
        /// The main form's remembered placement string. Like the other PosAndSize values it has no
        /// format check here.
        /// </summary>
        public static string LoadMem_MainForm_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_MainForm_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_MainForm_PosAndSize = value; SaveSettings(); } }
        public static string LoadMem_IPTCData_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_IPTCData_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_IPTCData_PosAndSize = value; SaveSettings(); } }

        /// <summary>
        /// The DataPreset placements are stored under their own keys, separate from the SingleView
        /// and IPTCData placements above.
        /// </summary>
        public static string LoadMem_DataPreset_SingleView_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_DataPreset_SingleView_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_DataPreset_SingleView_PosAndSize = value; SaveSettings(); } }
        public static string LoadMem_DataPreset_IPTCData_PosAndSize { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_DataPreset_IPTCData_PosAndSize; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_DataPreset_IPTCData_PosAndSize = value; SaveSettings(); } }

        /// <summary>
        /// Layout measurement in an int. Any value, including 0 or negative, is saved and returned
        /// unchanged.
        /// </summary>
        public static int LoadMem_LeftSide_SearchAreaHeight { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_LeftSide_SearchAreaHeight; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_LeftSide_SearchAreaHeight = value; SaveSettings(); } }
        /// <summary>
        /// Splitter distance saved as given. Fitting it to the current window size is left to the
        /// reader.
        /// </summary>
        public static int LoadMem_LeftSide_SplitterDistance_DataTab { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_LeftSide_SplitterDistance_DataTab; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_LeftSide_SplitterDistance_DataTab = value; SaveSettings(); } }

        /// <summary>
        /// The selected search and view tab indexes are stored separately and are not range
        /// checked.
        /// </summary>
        public static int LoadMem_SearchTabSelected { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_SearchTabSelected; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_SearchTabSelected = value; SaveSettings(); } }
        public static int LoadMem_ViewTabSelected { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_ViewTabSelected; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_ViewTabSelected = value; SaveSettings(); } }

        /// <summary>
        /// Width of the left area. It is stored unchanged and is independent of
        /// LoadMem_LeftWnd_IsShown, so a width is kept while the area is hidden.
        /// </summary>
        public static int LoadMem_SearchAndExploreAreaWidth { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_SearchAndExploreAreaWidth; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_SearchAndExploreAreaWidth = value; SaveSettings(); } }
        public static bool LoadMem_LeftWnd_IsShown { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_LeftWnd_IsShown; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_LeftWnd_IsShown = value; SaveSettings(); } }

        /// <summary>
        /// The bucket visibility flag and the splitter height (next line) are stored separately.
        /// The height survives when the buckets are hidden.
        /// </summary>
        public static bool LoadMem_Buckets_IsShown { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_Buckets_IsShown; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_Buckets_IsShown = value; SaveSettings(); } }
        public static int LoadMem_Buckets_SplitterDistance_Height { get { return PhotoGlobals.Properties.Settings.Default.LoadMem_Buckets_SplitterDistance_Height; } set { PhotoGlobals.Properties.Settings.Default.LoadMem_Buckets_SplitterDistance_Height = value; SaveSettings(); } }

        #region Registration

        /// <summary>
        /// Registration-region strings. Each is stored and returned exactly as given, with no
        /// formatting, encryption or validation in this class.
        /// </summary>
        public static string RHID_KEY_1stTime { get { return PhotoGlobals.Properties.Settings.Default.RHID_KEY_1stTime; } set { PhotoGlobals.Properties.Settings.Default.RHID_KEY_1stTime = value; SaveSettings(); } }
        public static string RHID_KEY_InstalledPriorOn { get { return PhotoGlobals.Properties.Settings.Default.RHID_KEY_InstalledPriorOn; } set { PhotoGlobals.Properties.Settings.Default.RHID_KEY_InstalledPriorOn = value; SaveSettings(); } }

        /// <summary>
        /// Saved unchanged like the other registration strings. Interpreting the value happens
        /// elsewhere.
        /// </summary>
        public static string RHID_KEY_WhenDInstd { get { return PhotoGlobals.Properties.Settings.Default.RHID_KEY_WhenDInstd; } set { PhotoGlobals.Properties.Settings.Default.RHID_KEY_WhenDInstd = value; SaveSettings(); } }

        /// <summary>
        /// This ThirtyDayKey setting and REG_USER_KEY_ThirtyDayKey on the next line are separate
        /// keys. Writing one leaves the other unchanged.
        /// </summary>
        public static string RHID_KEY_ThirtyDayKey { get { return PhotoGlobals.Properties.Settings.Default.RHID_KEY_ThirtyDayKey; } set { PhotoGlobals.Properties.Settings.Default.RHID_KEY_ThirtyDayKey = value; SaveSettings(); } }
        public static string REG_USER_KEY_ThirtyDayKey { get { return PhotoGlobals.Properties.Settings.Default.REG_USER_KEY_ThirtyDayKey; } set { PhotoGlobals.Properties.Settings.Default.REG_USER_KEY_ThirtyDayKey = value; SaveSettings(); } }

        /// <summary>
        /// The string is saved on assignment. An empty string is stored as empty.
        /// </summary>
        public static string REG_USER_KEY_RegistrationKey { get { return PhotoGlobals.Properties.Settings.Default.REG_USER_KEY_RegistrationKey; } set { PhotoGlobals.Properties.Settings.Default.REG_USER_KEY_RegistrationKey = value; SaveSettings(); } }

        /// <summary>
        /// Read-only. Without a setter, this class cannot change the value, so it comes only from
        /// what the settings store already holds.
        /// </summary>
        public static string REG_TrialKey { get { return PhotoGlobals.Properties.Settings.Default.REG_TrialKey; } }

        /// <summary>
        /// Stored as a string rather than a date type, so any text is accepted and returned
        /// unchanged.
        /// </summary>
        public static string REG_DLG_LAST_SHOWN { get { return PhotoGlobals.Properties.Settings.Default.REG_DLG_LAST_SHOWN; } set { PhotoGlobals.Properties.Settings.Default.REG_DLG_LAST_SHOWN = value; SaveSettings(); } }

        #endregion

        /// <summary>
        /// The BtnCfg_ flags are independent booleans. BtnCfg_ShowBucketUIName below is the
        /// exception in this group, holding a string.
        /// </summary>
        public static bool BtnCfg_ShowAdvOptions { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowAdvOptions; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowAdvOptions = value; SaveSettings(); } }
        public static bool BtnCfg_ShowAgencyAreas { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowAgencyAreas; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowAgencyAreas = value; SaveSettings(); } }
        /// <summary>
        /// Although named like the boolean flags, this one is a string and is saved verbatim.
        /// </summary>
        public static string BtnCfg_ShowBucketUIName { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowBucketUIName; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowBucketUIName = value; SaveSettings(); } }
        public static bool BtnCfg_FadeSingleView { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_FadeSingleView; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_FadeSingleView = value; SaveSettings(); } }

        /// <summary>
        /// MinimizeToTray, MinimizeInsteadOfExit and MinimizeOnStartup are three separate flags.
        /// Nothing here makes one imply another.
        /// </summary>
        public static bool MinimizeToTray { get { return PhotoGlobals.Properties.Settings.Default.MinimizeToTray; } set { PhotoGlobals.Properties.Settings.Default.MinimizeToTray = value; SaveSettings(); } }
        public static bool MinimizeInsteadOfExit { get { return PhotoGlobals.Properties.Settings.Default.MinimizeInsteadOfExit; } set { PhotoGlobals.Properties.Settings.Default.MinimizeInsteadOfExit = value; SaveSettings(); } }

        public static bool MinimizeOnStartup { get { return PhotoGlobals.Properties.Settings.Default.MinimizeOnStartup; } set { PhotoGlobals.Properties.Settings.Default.MinimizeOnStartup = value; SaveSettings(); } }

        /// <summary>
        /// Filename-in-title flags are stored per list view, with the main and bucket lists under
        /// separate keys.
        /// </summary>
        public static bool FilenameInTitle_ListViewMain { get { return PhotoGlobals.Properties.Settings.Default.FilenameInTitle_ListViewMain; } set { PhotoGlobals.Properties.Settings.Default.FilenameInTitle_ListViewMain = value; SaveSettings(); } }
        /// <summary>
        /// The public name leaves off the _ListViewMain suffix that the underlying key
        /// SortByInTitle_ListViewMain carries. Renaming either side must keep this mapping.
        /// </summary>
        public static bool SortByInTitle { get { return PhotoGlobals.Properties.Settings.Default.SortByInTitle_ListViewMain; } set { PhotoGlobals.Properties.Settings.Default.SortByInTitle_ListViewMain = value; SaveSettings(); } }
        public static bool FilenameInTitle_ListViewBuckets { get { return PhotoGlobals.Properties.Settings.Default.FilenameInTitle_ListViewBuckets; } set { PhotoGlobals.Properties.Settings.Default.FilenameInTitle_ListViewBuckets = value; SaveSettings(); } }

        /// <summary>
        /// Opacity is held as an int with no clamping here. The scale is defined by the code that
        /// applies it.
        /// </summary>
        public static int BucketSingleView_Opacity { get { return PhotoGlobals.Properties.Settings.Default.BucketSingleView_Opacity; } set { PhotoGlobals.Properties.Settings.Default.BucketSingleView_Opacity = value; SaveSettings(); } }
        /// <summary>
        /// The text include flag, WM_TEXT and WM_TEXT_POS are stored independently. WM_TEXT keeps
        /// its content while WM_INCL_TEXT is false.
        /// </summary>
        public static bool WM_INCL_TEXT { get { return PhotoGlobals.Properties.Settings.Default.WM_INCL_TEXT; } set { PhotoGlobals.Properties.Settings.Default.WM_INCL_TEXT = value; SaveSettings(); } }
        public static string WM_TEXT { get { return PhotoGlobals.Properties.Settings.Default.WM_TEXT; } set { PhotoGlobals.Properties.Settings.Default.WM_TEXT = value; SaveSettings(); } }
        /// <summary>
        /// The image include flag, WM_FILENAME and WM_IMG_POS form a second independent set. The
        /// file name is saved without checking that the file exists.
        /// </summary>
        public static bool WM_INCL_IMG { get { return PhotoGlobals.Properties.Settings.Default.WM_INCL_IMG; } set { PhotoGlobals.Properties.Settings.Default.WM_INCL_IMG = value; SaveSettings(); } }
        public static string WM_FILENAME { get { return PhotoGlobals.Properties.Settings.Default.WM_FILENAME; } set { PhotoGlobals.Properties.Settings.Default.WM_FILENAME = value; SaveSettings(); } }
        /// <summary>
        /// The two position ints are not validated, so any number is stored.
        /// </summary>
        public static int WM_TEXT_POS { get { return PhotoGlobals.Properties.Settings.Default.WM_TEXT_POS; } set { PhotoGlobals.Properties.Settings.Default.WM_TEXT_POS = value; SaveSettings(); } }
        public static int WM_IMG_POS { get { return PhotoGlobals.Properties.Settings.Default.WM_IMG_POS; } set { PhotoGlobals.Properties.Settings.Default.WM_IMG_POS = value; SaveSettings(); } }

        /// <summary>
        /// Interval saved as an int with no minimum. A value of 0 is stored as given, and its
        /// effect depends on the reader.
        /// </summary>
        public static int NAVBAR_SLIDESHOW_INTERVAL { get { return PhotoGlobals.Properties.Settings.Default.NAVBAR_SLIDESHOW_INTERVAL; } set { PhotoGlobals.Properties.Settings.Default.NAVBAR_SLIDESHOW_INTERVAL = value; SaveSettings(); } }
        /// <summary>
        /// Opacity int kept separate from BucketSingleView_Opacity. Changing one does not affect
        /// the other.
        /// </summary>
        public static int NAVBAR_OPACITY { get { return PhotoGlobals.Properties.Settings.Default.NAVBAR_OPACITY; } set { PhotoGlobals.Properties.Settings.Default.NAVBAR_OPACITY = value; SaveSettings(); } }

        /// <summary>
        /// The position int and the stretch flag are two settings, each with its own save.
        /// </summary>
        public static int WALLPAPER_POS { get { return PhotoGlobals.Properties.Settings.Default.WALLPAPER_POS; } set { PhotoGlobals.Properties.Settings.Default.WALLPAPER_POS = value; SaveSettings(); } }
        public static bool WALLPAPER_STRETCHIFCLOSE { get { return PhotoGlobals.Properties.Settings.Default.WALLPAPER_STRETCHIFCLOSE; } set { PhotoGlobals.Properties.Settings.Default.WALLPAPER_STRETCHIFCLOSE = value; SaveSettings(); } }
        public static bool BestViewingQuality { get { return PhotoGlobals.Properties.Settings.Default.BestViewingQuality; } set { PhotoGlobals.Properties.Settings.Default.BestViewingQuality = value; SaveSettings(); } }

        /// <summary>
        /// ThemeOrdinal, ThemeColor and ThumbsAreaColor are stored as ints. Colour values are kept
        /// as plain numbers and converted wherever they are used.
        /// </summary>
        public static int ThemeOrdinal { get { return PhotoGlobals.Properties.Settings.Default.ThemeOrdinal; } set { PhotoGlobals.Properties.Settings.Default.ThemeOrdinal = value; SaveSettings(); } }
        public static int ThemeColor { get { return PhotoGlobals.Properties.Settings.Default.ThemeColor; } set { PhotoGlobals.Properties.Settings.Default.ThemeColor = value; SaveSettings(); } }
        public static int ThumbsAreaColor { get { return PhotoGlobals.Properties.Settings.Default.ThumbsAreaColor; } set { PhotoGlobals.Properties.Settings.Default.ThumbsAreaColor = value; SaveSettings(); } }
        /// <summary>
        /// Plain flag saved on change, independent of the theme ints above.
        /// </summary>
        public static bool ThemeTwoTone { get { return PhotoGlobals.Properties.Settings.Default.ThemeTwoTone; } set { PhotoGlobals.Properties.Settings.Default.ThemeTwoTone = value; SaveSettings(); } }
        /// <summary>
        /// Cache size int stored without bounds. A value of 0 or below is saved unchanged.
        /// </summary>
        public static int ThreeDFileCacheSize { get { return PhotoGlobals.Properties.Settings.Default.ThreeDFileCacheSize; } set { PhotoGlobals.Properties.Settings.Default.ThreeDFileCacheSize = value; SaveSettings(); } }

        /// <summary>
        /// Two more BtnCfg_ booleans, each stored separately.
        /// </summary>
        public static bool BtnCfg_ShowTransPanel { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowTransPanel; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowTransPanel = value; SaveSettings(); } }
        public static bool BtnCfg_ShowSortByInGroups { get { return PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowSortByInGroups; } set { PhotoGlobals.Properties.Settings.Default.BtnCfg_ShowSortByInGroups = value; SaveSettings(); } }

        /// <summary>
        /// Remembers a previous choice as an int index. It is not checked against the current set
        /// of choices.
        /// </summary>
        public static int MergeActionPrevSelection { get { return PhotoGlobals.Properties.Settings.Default.MergeActionPrevSelection; } set { PhotoGlobals.Properties.Settings.Default.MergeActionPrevSelection = value; SaveSettings(); } }

        /// <summary>
        /// Single flag. Setting it false persists immediately through SaveSettings.
        /// </summary>
        public static bool ShowInitialStartupTips { get { return PhotoGlobals.Properties.Settings.Default.ShowInitialStartupTips; } set { PhotoGlobals.Properties.Settings.Default.ShowInitialStartupTips = value; SaveSettings(); } }


        public static bool ShowImageCntTooltip { get { return PhotoGlobals.Properties.Settings.Default.ShowImageCntTooltip; } set { PhotoGlobals.Properties.Settings.Default.ShowImageCntTooltip = value; SaveSettings(); } }
        /// <summary>
        /// The data type choice is kept as an int with no mapping here.
        /// </summary>
        public static int QuickViewDataType { get { return PhotoGlobals.Properties.Settings.Default.QuickViewDataType; } set { PhotoGlobals.Properties.Settings.Default.QuickViewDataType = value; SaveSettings(); } }
        /// <summary>
        /// AutoSaveToFileOnRotate and AutoSyncThumbsWithView are independent flags, each persisted
        /// on assignment.
        /// </summary>
        public static bool AutoSaveToFileOnRotate { get { return PhotoGlobals.Properties.Settings.Default.AutoSaveToFileOnRotate; } set { PhotoGlobals.Properties.Settings.Default.AutoSaveToFileOnRotate = value; SaveSettings(); } }
        public static bool AutoSyncThumbsWithView { get { return PhotoGlobals.Properties.Settings.Default.AutoSyncThumbsWithView; } set { PhotoGlobals.Properties.Settings.Default.AutoSyncThumbsWithView = value; SaveSettings(); } }
        /// <summary>
        /// UITheme is stored separately from ThemeOrdinal. The two ints are not kept in step here.
        /// </summary>
        public static int UITheme { get { return PhotoGlobals.Properties.Settings.Default.UITheme; } set { PhotoGlobals.Properties.Settings.Default.UITheme = value; SaveSettings(); } }
        /// <summary>
        /// Position int saved as given, without validation.
        /// </summary>
        public static int AboutBox_ImgPos { get { return PhotoGlobals.Properties.Settings.Default.AboutBox_ImgPos; } set { PhotoGlobals.Properties.Settings.Default.AboutBox_ImgPos = value; SaveSettings(); } }

        /// <summary>
        /// DataPresets_AppendAllFields and DataPresets_CurrPanelOnly are stored independently. Both
        /// can be true at the same time.
        /// </summary>
        public static bool DataPresets_AppendAllFields { get { return PhotoGlobals.Properties.Settings.Default.DataPresets_AppendAllFields; } set { PhotoGlobals.Properties.Settings.Default.DataPresets_AppendAllFields = value; SaveSettings(); } }
        public static bool DataPresets_CurrPanelOnly { get { return PhotoGlobals.Properties.Settings.Default.DataPresets_CurrPanelOnly; } set { PhotoGlobals.Properties.Settings.Default.DataPresets_CurrPanelOnly = value; SaveSettings(); } }
        /// <summary>
        /// The previously applied preset is remembered as a string and saved verbatim.
        /// </summary>
        public static string DataPresets_PreviouslyApplied { get { return PhotoGlobals.Properties.Settings.Default.DataPresets_PreviouslyApplied; } set { PhotoGlobals.Properties.Settings.Default.DataPresets_PreviouslyApplied = value; SaveSettings(); } }

        /// <summary>
        /// The map display flags from here through MapView_ShowWhileDrawing are separate settings.
        /// MapView_ImgSize is the only int among them.
        /// </summary>
        public static bool SingleView_ShowMap { get { return PhotoGlobals.Properties.Settings.Default.SingleView_ShowMap; } set { PhotoGlobals.Properties.Settings.Default.SingleView_ShowMap = value; SaveSettings(); } }
        /// <summary>
        /// Image size int with no range check.
        /// </summary>
        public static int MapView_ImgSize { get { return PhotoGlobals.Properties.Settings.Default.MapView_ImgSize; } set { PhotoGlobals.Properties.Settings.Default.MapView_ImgSize = value; SaveSettings(); } }
        public static bool MapView_ShowMarkers { get { return PhotoGlobals.Properties.Settings.Default.MapView_ShowMarkers; } set { PhotoGlobals.Properties.Settings.Default.MapView_ShowMarkers = value; SaveSettings(); } }
        public static bool MapView_IsClustered { get { return PhotoGlobals.Properties.Settings.Default.MapView_IsClustered; } set { PhotoGlobals.Properties.Settings.Default.MapView_IsClustered = value; SaveSettings(); } }
        public static bool MapView_ShowMapCtrls { get { return PhotoGlobals.Properties.Settings.Default.MapView_ShowMapCtrls; } set { PhotoGlobals.Properties.Settings.Default.MapView_ShowMapCtrls = value; SaveSettings(); } }
        public static bool MapView_ShowWhileDrawing { get { return PhotoGlobals.Properties.Settings.Default.MapView_ShowWhileDrawing; } set { PhotoGlobals.Properties.Settings.Default.MapView_ShowWhileDrawing = value; SaveSettings(); } }
        /// <summary>
        /// The two filter options, case sensitivity and whole word only, are independent booleans,
        /// each with its own save.
        /// </summary>
        public static bool CaseSensitive_SetFilter { get { return PhotoGlobals.Properties.Settings.Default.CaseSensitive_SetFilter; } set { PhotoGlobals.Properties.Settings.Default.CaseSensitive_SetFilter = value; SaveSettings(); } }
        public static bool WholeWordOnly_SetFilter { get { return PhotoGlobals.Properties.Settings.Default.WholeWordOnly_SetFilter; } set { PhotoGlobals.Properties.Settings.Default.WholeWordOnly_SetFilter = value; SaveSettings(); } }

        /// <summary>
        /// Read-only. The command string can only come from the settings store, because this class
        /// has no way to change it.
        /// </summary>
        public static string GhostScriptCmd_EPSAI { get { return PhotoGlobals.Properties.Settings.Default.GhostScriptCmd_EPSAI; } }

        /// <summary>
        /// Each of the four views has a toggle here and a matching threshold int below, under
        /// separate keys. Turning a toggle off does not change its threshold.
        /// </summary>
        public static bool DispWarning_Toggle_MainThumbs { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_MainThumbs; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_MainThumbs = value; SaveSettings(); } }
        public static bool DispWarning_Toggle_FullDataView { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_FullDataView; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_FullDataView = value; SaveSettings(); } }
        public static bool DispWarning_Toggle_MapView { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_MapView; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_MapView = value; SaveSettings(); } }
        public static bool DispWarning_Toggle_3DWalls { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_3DWalls; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Toggle_3DWalls = value; SaveSettings(); } }

        /// <summary>
        /// The key spelling "Thresold" is used for both the property and the settings key. Both
        /// names must stay identical for the mapping to hold.
        /// </summary>
        public static int DispWarning_Thresold_MainThumbs { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_MainThumbs; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_MainThumbs = value; SaveSettings(); } }
        public static int DispWarning_Thresold_FullDataView { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_FullDataView; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_FullDataView = value; SaveSettings(); } }
        public static int DispWarning_Thresold_MapView { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_MapView; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_MapView = value; SaveSettings(); } }
        /// <summary>
        /// Threshold ints are stored unchecked. A value of 0 or a negative number is saved as
        /// given.
        /// </summary>
        public static int DispWarning_Thresold_3DWalls { get { return PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_3DWalls; } set { PhotoGlobals.Properties.Settings.Default.DispWarning_Thresold_3DWalls = value; SaveSettings(); } }

        /// <summary>
        /// The report template is selected by an int that is not validated here.
        /// </summary>
        public static int RptTemplate { get { return PhotoGlobals.Properties.Settings.Default.RptTemplate; } set { PhotoGlobals.Properties.Settings.Default.RptTemplate = value; SaveSettings(); } }

        /// <summary>
        /// The PDF export path and the open-on-save flag are stored separately. The path is not
        /// checked for existence.
        /// </summary>
        public static string PDFFileLocation { get { return PhotoGlobals.Properties.Settings.Default.PDFFileLocation; } set { PhotoGlobals.Properties.Settings.Default.PDFFileLocation = value; SaveSettings(); } }
        public static bool PDFExportOpenOnSave { get { return PhotoGlobals.Properties.Settings.Default.PDFExportOpenOnSave; } set { PhotoGlobals.Properties.Settings.Default.PDFExportOpenOnSave = value; SaveSettings(); } }

        /// <summary>
        /// The Excel export location and flag mirror the PDF pair but use their own keys.
        /// </summary>
        public static string ExcelFileLocation { get { return PhotoGlobals.Properties.Settings.Default.ExcelFileLocation; } set { PhotoGlobals.Properties.Settings.Default.ExcelFileLocation = value; SaveSettings(); } }
        public static bool ExcelExportOpenOnSave { get { return PhotoGlobals.Properties.Settings.Default.ExcelExportOpenOnSave; } set { PhotoGlobals.Properties.Settings.Default.ExcelExportOpenOnSave = value; SaveSettings(); } }

        /// <summary>
        /// The remember-me flag, the user name and the password are three separate settings.
        /// Turning this flag off does not clear the stored name or password in this class.
        /// </summary>
        public static bool LoginRememberMeOn { get { return PhotoGlobals.Properties.Settings.Default.LoginRememberMeOn; } set { PhotoGlobals.Properties.Settings.Default.LoginRememberMeOn = value; SaveSettings(); } }
        public static string LoginRememberedUserName { get { return PhotoGlobals.Properties.Settings.Default.LoginRememberedUserName; } set { PhotoGlobals.Properties.Settings.Default.LoginRememberedUserName = value; SaveSettings(); } }
        /// <summary>
        /// Holds the password encrypted in settings and exposes it decrypted. An empty string round
        /// trips without being encrypted: setting "" stores "", and reading "" returns "" without
        /// calling the decryptor.
        /// </summary>
        public static string LoginRememberedPassword
        {
            get
            {
                // Read from settings on every access, so each get performs a fresh decryption of
                // whatever is currently stored.
                string theEncryptedPwd = PhotoGlobals.Properties.Settings.Default.LoginRememberedPassword;

                // Short-circuits the empty case so an empty stored value never reaches
                // DecryptStringAES. A null stored value would throw on .Length before this check
                // can return.
                if (theEncryptedPwd.Length == 0)
                    return "";

                // Uses the same passphrase literal as the setter. Keep the two in step so that a
                // stored value reads back as written.
                return DBGEncryption.DecryptStringAES(theEncryptedPwd,"REPLACE_WITH_PASSPHRASE");
            }
            set
            {
                // Only non-empty input is encrypted. A null value throws on .Length before
                // anything is stored or saved.
                if(value.Length != 0)
                    PhotoGlobals.Properties.Settings.Default.LoginRememberedPassword = DBGEncryption.EncryptStringAES(value,"REPLACE_WITH_PASSPHRASE");
                else
                    PhotoGlobals.Properties.Settings.Default.LoginRememberedPassword = "";

                // Runs after either branch, so clearing the password persists just like setting a
                // new one.
                SaveSettings();
            }
        }

        /// <summary>
        /// Four flags, one per media type, each stored and saved on its own.
        /// </summary>
        public static bool ThumbWatermarksPhoto { get { return PhotoGlobals.Properties.Settings.Default.ThumbWatermarksPhoto; } set { PhotoGlobals.Properties.Settings.Default.ThumbWatermarksPhoto = value; SaveSettings(); } }
        public static bool ThumbWatermarksPDF { get { return PhotoGlobals.Properties.Settings.Default.ThumbWatermarksPDF; }  set { PhotoGlobals.Properties.Settings.Default.ThumbWatermarksPDF = value; SaveSettings(); } }
        public static bool ThumbWatermarksAudio { get { return PhotoGlobals.Properties.Settings.Default.ThumbWatermarksAudio; } set { PhotoGlobals.Properties.Settings.Default.ThumbWatermarksAudio = value; SaveSettings(); } }
        public static bool ThumbWatermarksVideo { get { return PhotoGlobals.Properties.Settings.Default.ThumbWatermarksVideo; } set { PhotoGlobals.Properties.Settings.Default.ThumbWatermarksVideo = value; SaveSettings(); } }

        /// <summary>
        /// The KML output location and images folder are plain strings saved without any path
        /// check.
        /// </summary>
        public static string KmlLocation { get { return PhotoGlobals.Properties.Settings.Default.KmlLocation; } set { PhotoGlobals.Properties.Settings.Default.KmlLocation = value; SaveSettings(); } }
        public static string KmlImagesFolder { get { return PhotoGlobals.Properties.Settings.Default.KmlImagesFolder; } set { PhotoGlobals.Properties.Settings.Default.KmlImagesFolder = value; SaveSettings(); } }

        /// <summary>
        /// The completion action is stored as an int with no mapping here.
        /// </summary>
        public static int KmlWhenCompleteAction { get { return PhotoGlobals.Properties.Settings.Default.KmlWhenCompleteAction; } set { PhotoGlobals.Properties.Settings.Default.KmlWhenCompleteAction = value; SaveSettings(); } }
        /// <summary>
        /// The executable path is saved verbatim. Nothing here verifies that the file exists.
        /// </summary>
        public static string KmlGoogleEarthExePath { get { return PhotoGlobals.Properties.Settings.Default.KmlGoogleEarthExePath; } set { PhotoGlobals.Properties.Settings.Default.KmlGoogleEarthExePath = value; SaveSettings(); } }

        /// <summary>
        /// Plain flag that is saved when set. The logic that acts on it lives elsewhere.
        /// </summary>
        public static bool UpgradedToV6 { get { return PhotoGlobals.Properties.Settings.Default.UpgradedToV6; } set { PhotoGlobals.Properties.Settings.Default.UpgradedToV6 = value; SaveSettings(); } }

        #region Convert Folders

        /// <summary>
        /// The ConvFolder_ group has the widest layout of the conversion groups. Besides the common
        /// fields it adds a temp folder and the IncludeMetadata and OpenWhenDone flags, for twelve
        /// properties in all.
        /// </summary>
        public static string ConvFolder_LocFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_LocFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_LocFolder = value; SaveSettings(); } }
        /// <summary>
        /// The temp folder is stored separately from the output folder. Either string is saved as
        /// given.
        /// </summary>
        public static string ConvFolder_TempFolder { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_TempFolder; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_TempFolder = value; SaveSettings(); } }
        public static int ConvFolder_LocType { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_LocType; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_LocType = value; SaveSettings(); } }
        public static bool ConvFolder_MirrorFolderStruct { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_MirrorFolderStruct; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_MirrorFolderStruct = value; SaveSettings(); } }

        /// <summary>
        /// The size type, standard size and custom dimensions are independent ints, as in the other
        /// conversion groups.
        /// </summary>
        public static int ConvFolder_SizeType { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_SizeType; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_SizeType = value; SaveSettings(); } }
        public static int ConvFolder_StdSizeChosen { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_StdSizeChosen; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_StdSizeChosen = value; SaveSettings(); } }
        public static int ConvFolder_CustomWidth { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_CustomWidth; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_CustomWidth = value; SaveSettings(); } }
        public static int ConvFolder_CustomHeight { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_CustomHeight; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_CustomHeight = value; SaveSettings(); } }
        public static string ConvFolder_OutputFormat { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_OutputFormat; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_OutputFormat = value; SaveSettings(); } }
        /// <summary>
        /// Quality int with no bounds check.
        /// </summary>
        public static int ConvFolder_JpgQty { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_JpgQty; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_JpgQty = value; SaveSettings(); } }
        /// <summary>
        /// IncludeMetadata and OpenWhenDone are separate flags. Each assignment triggers its own
        /// save.
        /// </summary>
        public static bool ConvFolder_IncludeMetadata { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_IncludeMetadata; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_IncludeMetadata = value; SaveSettings(); } }
        public static bool ConvFolder_OpenWhenDone { get { return PhotoGlobals.Properties.Settings.Default.ConvFolder_OpenWhenDone; } set { PhotoGlobals.Properties.Settings.Default.ConvFolder_OpenWhenDone = value; SaveSettings(); } }

        #endregion

        #region SI Settings

        /// <summary>
        /// The three SI_ flags are independent booleans, each persisted immediately when set.
        /// </summary>
        public static bool SI_SpeechOn { get { return PhotoGlobals.Properties.Settings.Default.SI_SpeechOn; } set { PhotoGlobals.Properties.Settings.Default.SI_SpeechOn = value; SaveSettings(); } }
        public static bool SI_ShowAssessmentGroups { get { return PhotoGlobals.Properties.Settings.Default.SI_ShowAssessmentGroups; } set { PhotoGlobals.Properties.Settings.Default.SI_ShowAssessmentGroups = value; SaveSettings(); } }
        public static bool SI_ShowModerateValues { get { return PhotoGlobals.Properties.Settings.Default.SI_ShowModerateValues; } set { PhotoGlobals.Properties.Settings.Default.SI_ShowModerateValues = value; SaveSettings(); } }
        #endregion

        #endregion
    }
}
