using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using PhotoDataAccess;
using PolyImageProNet;
using PhotoHelpers;
using PhotoGlobals;
using PhotoGlobalsComplex;

namespace PhotoMidTier
{
    /// <summary>
    /// Reads one photo's thumbnail, EXIF and IPTC data into a PhotoInfo record. The EXIF parsing
    /// keeps its scan positions in instance fields, so one reader should not parse two photos at
    /// the same time.
    /// </summary>
    public class MetaDataReader
    {
        
        //temp index vars used when querying server for exif info
        private int m_iTmpIdxBeg=-1;
        private int m_iTmpIdxEnd=-1;
        ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();

        public MetaDataReader()
        {
            m_iTmpIdxBeg = -1;
            m_iTmpIdxEnd = -1;
        }

        /// <summary>
        /// Get image file properties, thumbnail and IPTC
        /// </summary>
        /// <param name="photoInfo"> photo record holding the full file name and path </param>
        /// <param name="iClientServerMode"> when not 0 the path is converted to the network root </param>
        /// <param name="bIsNew">used when file copied from files and folders by the import routine</param>
        public PhotoInfo LoadExistingMetadata(PhotoInfo photoInfo, int iClientServerMode, bool bIsNew)
        {
            // EXIF runs before IPTC on purpose. The IPTC step fills the GPS fields only where EXIF
            // left them empty, so swapping the two calls would change which source wins.
            photoInfo = GetThumbAndEXIFData(photoInfo);

            //get IPTC data
            GetIPTCMetaData(ref photoInfo);

            // The path is rewritten only after both reads, because the readers need the local
            // drive-letter path to open the file.
            if (iClientServerMode != 0) //client mode
            {
                photoInfo.strFullPath = FileUtilities.DriveLetterToNetworkRoot(photoInfo.strFullPath, m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_ServerAndShareName, ConfigSettings_ServerSideShared.DEF_ServerAndShareName));
            }

            return photoInfo;
        }

        /// <summary>
        /// Get thumbnail and EXIF data
        /// </summary>
        /// <param name="photoInfo"> photo record holding the full image file and path name</param>
        private PhotoInfo GetThumbAndEXIFData(PhotoInfo photoInfo)
        {
            // Video files get a fixed reel image as their thumbnail, and none of their EXIF fields
            // are read.
            if (FileUtilities.GetFileType(photoInfo.strFullPath) == FileType.VideoCapable)
            {
                GlobalsComplex.g_polyImage.PIP.loadThumbnail(IniSettings.InstallFolder + "\\Misc Imgs\\VideoReel_256x256.png", 200, 150, ResampleType.rsFast);
                GlobalsComplex.g_polyImage.Refresh();
                Application.DoEvents();
            }
            else if (FileUtilities.IsGhostConvToViewFile(photoInfo.strFullPath) ||
                FileUtilities.GetExtension(photoInfo.strFullPath).ToLower() == ".xcf")
            {
                //see if we need to convert this for viewing
                ExternalImageConvert eic = new ExternalImageConvert();
                // An empty return means no viewable copy was made. The record then keeps its old
                // width and height, and no thumbnail is loaded.
                string strConvertedToView = eic.Convert(photoInfo.strFullPath, 0, 0, "");
                if (strConvertedToView != "")
                {
                    Image img;
                    // The stream is closed as soon as the image is decoded, so the converted file
                    // is not left locked. Only the size is read from the Image after that.
                    using (FileStream fs = new FileStream(strConvertedToView, FileMode.Open, FileAccess.Read))
                    {
                        img = Image.FromStream(fs);
                    }
                    photoInfo.height = img.Height;
                    photoInfo.width = img.Width;

                    GlobalsComplex.g_polyImage.PIP.loadThumbnail(strConvertedToView, 200, 150, ResampleType.rsFast);
                }
                GlobalsComplex.g_polyImage.Refresh();
                Application.DoEvents();
            }
            else
            {
                //polyimageboxes for use with metadata hover
                //get Exif and thumb data
                string strInfo = string.Empty;
                // This loads the thumbnail into the shared preview box, so the box always shows
                // the photo that was last parsed.
                strInfo = GetPolyImageExifData(photoInfo.strFullPath, GlobalsComplex.g_polyImage);
                ParsePolyImageExifData(ref photoInfo, strInfo);
            }

            return photoInfo;
        }

        public void GetIPTCMetaData(ref PhotoInfo pi)
        {
            DBGLogging.Log("in MetaDataReader.GetIPTCMetaData() for: " + pi.strFullPath);
            try
            {
                // A null or empty path leaves every IPTC field on the record as it was.
                if (pi.strFullPath == null || pi.strFullPath.Length < 1)
                    return;

                //PICTURE OBJDATA
                IPTCMetaData iPTCMetaData = new IPTCMetaData(pi.strFullPath);
                iPTCMetaData.ReadIPTCMetadata();

                //MAP PICTURE OBJ TO METADATA OBJ
                pi.strHeadline = Convert.ToString(iPTCMetaData.Headline);
                pi.strDescription = iPTCMetaData.Description;

                pi.strKeywords = CombineIPTCArrayField(iPTCMetaData.Keywords);
                pi.strIPTCSubjectCode = CombineIPTCArrayField(iPTCMetaData.IPTCSubjectCode);

                pi.strDescriptionWriter = iPTCMetaData.DescriptionWriter;
                pi.strSubject = iPTCMetaData.IntellectualGenre;
                pi.strDateCreated = iPTCMetaData.DateCreated;
                pi.strIPTCScene = CombineIPTCArrayField(iPTCMetaData.IPTCScene);
                
                pi.strImgLocation = iPTCMetaData.ImgLocation;
                pi.strImgCity = iPTCMetaData.ImgCity;
                pi.strImgStateProvince = iPTCMetaData.ImgStateProvince;
                pi.strImgCountry = iPTCMetaData.ImgCountry;
                pi.strImgISOCountryCode = iPTCMetaData.ImgISOCountryCode;

                //author
                pi.strAuthor = CombineIPTCArrayField(iPTCMetaData.Creator);

                //creator's info
                pi.strCreatorsJobTitle = iPTCMetaData.CreatorsJobTitle;
                pi.strCreatorsAddress = iPTCMetaData.CreatorsAddress;
                pi.strCreatorsCity = iPTCMetaData.CreatorsCity;
                pi.strCreatorsStateProvince = iPTCMetaData.CreatorsStateProvince;
                pi.strCreatorsPostalCode = iPTCMetaData.CreatorsPostalCode;
                pi.strCreatorsCountry = iPTCMetaData.CreatorsCountry;
                pi.strCreatorsPhones = iPTCMetaData.CreatorsPhones;
                pi.strCreatorsEmails = iPTCMetaData.CreatorsEmails;
                pi.strCreatorsWebsites = iPTCMetaData.CreatorsWebsites;
                
                //copywrite stuff
                pi.strTitle = iPTCMetaData.Title;
                pi.strJobIdentifier = iPTCMetaData.JobIdentifier;
                pi.strInstructions = iPTCMetaData.Instructions;
                pi.strProvider = iPTCMetaData.Provider;
                pi.strSource = iPTCMetaData.Source;
                pi.strCopyrightNotice = iPTCMetaData.CopyrightNotice;
                pi.strRightsUsageTerms = iPTCMetaData.RightsUsageTerms;
                pi.strCategory = iPTCMetaData.Category;
                pi.strCategoriesSupp = CombineIPTCArrayField(iPTCMetaData.SupplementalCategories);

                try
                {
                    // A rating that is missing or not a number keeps the rating already on the
                    // record.
                    pi.iRatingGlobal = Convert.ToInt32(iPTCMetaData.Rating);
                }
                catch
                {
                }

                //only use exif overwrite values if some gps values are populated in exif
                //... otherwise we might overwrite some correct values with empty values
                if (iPTCMetaData.Latitude != string.Empty && pi.strLatitude == string.Empty)
                    pi.strLatitude = iPTCMetaData.Latitude;

                if (iPTCMetaData.Longitude != string.Empty && pi.strLongitude == string.Empty)
                    pi.strLongitude = iPTCMetaData.Longitude;

                if (iPTCMetaData.Altitude != string.Empty && pi.strAltitude == string.Empty)
                    pi.strAltitude = iPTCMetaData.Altitude;

                if (iPTCMetaData.AltitudeRef != string.Empty && pi.strAltitudeRef == string.Empty)
                    pi.strAltitudeRef = iPTCMetaData.AltitudeRef;

                if (iPTCMetaData.GPSImgDirection != string.Empty && pi.strImgDirection == string.Empty)
                    pi.strImgDirection = iPTCMetaData.GPSImgDirection;

                if (iPTCMetaData.GPSImgDirectionRef != string.Empty && pi.strImgDirectionRef == string.Empty)
                    pi.strImgDirectionRef = iPTCMetaData.GPSImgDirectionRef;

                if (iPTCMetaData.GPSTrack != string.Empty && pi.strTrack == string.Empty)
                    pi.strTrack = iPTCMetaData.GPSTrack;

                
                // A value with commas and a hemisphere letter, such as "40,26,46N", is in degree
                // form and becomes a decimal. A value already in decimal form is left as it is.
                if (pi.strLatitude.Contains(",") && pi.strLatitude.IndexOfAny(new char[] { 'N', 'S' }) > -1)
                    pi.strLatitude = HelpersGPS.GPSDegreesToDecimal(pi.strLatitude);

                if (pi.strLongitude.Contains(",") && pi.strLongitude.IndexOfAny(new char[] { 'W', 'E' }) > -1)
                    pi.strLongitude = HelpersGPS.GPSDegreesToDecimal(pi.strLongitude);
            }
            catch (Exception exp)
            {
                DBGLogging.Log("Exception in MetaDataReader.GetIPTCMetaData() for " + pi.strFullPath + ".\r\nMessage: " + exp.Message);
            }
        }

        /// <summary>
        /// Joins the entries with ";", for example {"a","b"} becomes "a;b". A null or empty array
        /// gives "", and a one-entry array gives just that entry.
        /// </summary>
        private string CombineIPTCArrayField(string[] strarray)
        {
            string strValue = "";
            string strDelim = ";";
            if (strarray != null && strarray.Length > 0)
            {
                foreach (string strkw in strarray)
                    strValue += strDelim + strkw;

                // Every entry, the first included, is added with a leading delimiter, so one
                // leading ";" always has to be removed.
                if (strValue.StartsWith(strDelim))
                    strValue = strValue.Remove(0, strDelim.Length);
            }

            return strValue;
        }

        /// <summary>
        /// Generic loading EXIF data from image from file
        /// </summary>
        /// <param name="strFullPath"> Full image file and path name</param>
        /// <returns> Exif data string seperated with returns and delims </returns>
        public string GetPolyImageExifData(string strFullPath, PolyImageBox polyImage)
        {
            string strInfo = string.Empty;
            try
            {

                //use polyimage to load extended info (makes some assumptions)
                polyImage.PIP.loadThumbnail(strFullPath, 200, 150, ResampleType.rsFast);
                // When the loader has no EXIF block the method returns "", and every field the
                // parser reads from it also comes back empty.
                if (polyImage.PIP.EXIF_Info != null)
                    polyImage.PIP.EXIF_Info.getAsString(":\t", "\r\n", out strInfo); //... ie: polyimage class doesnt get set ...will generate log err

                polyImage.Refresh();
                Application.DoEvents();
            }
            catch (Exception exp)
            {
                DBGLogging.Log("Exception in MetaDataReader.GetPolyImageExifData() for " + strFullPath + ".\r\nMessage: " + exp.Message);
            }

            return strInfo;
        }

        public string MicrosoftExifData(string strFullPath)
        {
            string strData = string.Empty;
            // The bitmap is disposed at the end, which releases the file. Item.Value is a byte
            // array, so each item's data is appended as hex bytes.
            Image image = new Bitmap(strFullPath);
            System.Drawing.Imaging.PropertyItem[] propItems = image.PropertyItems;

            foreach (System.Drawing.Imaging.PropertyItem item in propItems)
            {
                strData += item.Id.ToString("x");
                strData += BitConverter.ToString(item.Value);
                strData += "\r\n";
            }
            image.Dispose();

            return strData;
        }

        /// <summary>
        /// Generic loading EXIF data from image from file
        /// </summary>
        /// <param name="strInfo"> strInfo data </param>
        public void ParsePolyImageExifData(ref PhotoInfo photoInfo, string strInfo)
        {
            try
            {
                //bust up pesky string into smaller managable chunks..this is clutz, but it has to be done
                m_iTmpIdxBeg = 0;
                m_iTmpIdxEnd = 0;
                if (strInfo == null)
                    return;

                photoInfo.exif_version = GetExifDataValue(ref strInfo, Exif.exifVersion_Tag);
                photoInfo.strDateTaken = GetExifDataValue(ref strInfo, Exif.date_taken_Tag);
                //sometimes date_taken_original is the more valid date
                string strTemp = GetExifDataValue(ref strInfo, Exif.date_taken_original_Tag);
                // A missing date, or one of all zeroes (starting with "00"), is ignored, so the
                // plain date-taken value is kept.
                if (strTemp != "" && !strTemp.StartsWith("00"))
                    photoInfo.strDateTaken = strTemp;

                //...image info
                photoInfo.equip_make = GetExifDataValue(ref strInfo, Exif.make_Tag);
                photoInfo.camera_model = GetExifDataValue(ref strInfo, Exif.model_Tag);
                
                string strImgWidth = GetExifDataValue(ref strInfo, Exif.width_Tag);
                string strImgHeight = GetExifDataValue(ref strInfo, Exif.height_Tag);
                SetExifWidthAndHeight(photoInfo, strImgWidth, strImgHeight);
                

                string strISO = GetExifDataValue(ref strInfo, Exif.iso_Tag);
                // This conversion is not inside its own try. A value that is not a number goes to
                // the outer catch, and every field after it is left unparsed.
                if (strISO != "")
                    photoInfo.iso = Convert.ToInt32(strISO);

                string strF_Number = GetExifDataValue(ref strInfo, Exif.f_number_Tag);
                try
                {
                    if (strF_Number != "")
                        photoInfo.f_number = Convert.ToDouble(strF_Number, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch
                {
                }

                photoInfo.strExposureTime = GetExifDataValue(ref strInfo, Exif.exposure_Tag);
                double dDivisor;
                try
                {
                    if (photoInfo.strExposureTime.IndexOf("/") != -1)//if divisor provided...assume we need to calc floating point) //its a fraction
                    {
                        // This assumes the value has the form "1/N", taking the text from index 2
                        // onward. For example, "1/250" gives 250, so the time is 0.004 s. Any
                        // other numerator is ignored.
                        dDivisor = Convert.ToDouble(photoInfo.strExposureTime.Substring(2, photoInfo.strExposureTime.Length - 2), System.Globalization.CultureInfo.InvariantCulture);
                        photoInfo.dExposureTime = 1 / dDivisor;
                    }
                    else//...its a number
                    {
                        if (photoInfo.strExposureTime != "")
                            photoInfo.dExposureTime = Convert.ToDouble(photoInfo.strExposureTime, System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                }

                string strFlashFired = GetExifDataValue(ref strInfo, Exif.flash_fired_Tag);
                // Only "Y", "Yes", "YES" or "1" counts as fired. Any other text, an empty value
                // included, clears the flag.
                if (strFlashFired == "Y" || strFlashFired == "Yes" || strFlashFired == "YES" || strFlashFired == "1")
                    photoInfo.flash_fired = true;
                else
                    photoInfo.flash_fired = false;

                photoInfo.strAperture = GetExifDataValue(ref strInfo, Exif.aperture_Tag);
                // When the aperture tag is empty, the maximum aperture is used in its place.
                if (photoInfo.strAperture.Length == 0)
                    photoInfo.strAperture = GetExifDataValue(ref strInfo, Exif.aperture_max_Tag);
                if (photoInfo.strAperture.ToLower().StartsWith("f"))
                {
                    try
                    {
                        if (photoInfo.strAperture != "")
                            photoInfo.dAperture = Convert.ToDouble(photoInfo.strAperture.Substring(2, photoInfo.strAperture.Length - 2), System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                    }
                }

                //..gps info
                photoInfo.strLatitude = GetExifDataValue(ref strInfo, Exif.GPSLatitude_Tag);
                photoInfo.strLongitude = GetExifDataValue(ref strInfo, Exif.GPSLongitude_Tag);
                photoInfo.strAltitude = GetExifDataValue(ref strInfo, Exif.GPSAltitude_Tag);
                photoInfo.strAltitudeRef = GetExifDataValue(ref strInfo, Exif.GPSAltitudeRef_Tag);

                // The hemisphere letter is added to the end before converting, so south and west
                // come out with the correct sign.
                if (photoInfo.strLatitude.Contains(","))
                    photoInfo.strLatitude = HelpersGPS.GPSDegreesToDecimal(photoInfo.strLatitude + GetExifDataValue(ref strInfo, Exif.GPSLatitudeRef_Tag));

                if (photoInfo.strLongitude.Contains(","))
                    photoInfo.strLongitude = HelpersGPS.GPSDegreesToDecimal(photoInfo.strLongitude + GetExifDataValue(ref strInfo, Exif.GPSLongitudeRef_Tag));

                photoInfo.strTrack = GetExifDataValue(ref strInfo, Exif.GPSTrack_Tag);
            }
            catch (Exception exp)
            {
                DBGLogging.Log("Exception in MetaDataReader.ParsePolyImageExifData() for " + photoInfo.strFullPath + ".\r\nMessage: " + exp.Message);
            }
        }
        /// <summary>
        /// Sets the width and height from the Exif values, or from the loaded image
        /// when the Exif values are missing or out of bounds
        /// </summary>
        public void SetExifWidthAndHeight(PhotoInfo pi, string strWidth, string strHeight)
        {
            //if we cant just take the widht and height straight from the exif, then we need to load the image with the app
            //...and take the size from the image ...ie: scanned, gimp'd, owner lost it's specs...etal
            int iYIWidth = -1;
            int iYIHeight = -1;
            bool bLoadImage = false;

            //we need to load the image
            //... if strWidth || strHeight is empty
            //... or,just in in case, strWidth || strHeight is out of bounds
            try
            {
                // An empty or non-numeric value, or one outside 100..100000, makes the method load
                // the full image and read its real size.
                if (strWidth == "" || strHeight == "")
                {
                    bLoadImage = true;
                }
                else
                {
                    iYIWidth = Convert.ToInt32(strWidth);
                    iYIHeight = Convert.ToInt32(strHeight);

                    if (iYIWidth < 100 || iYIWidth > 100000)
                        bLoadImage = true;
                    if (iYIHeight < 100 || iYIHeight > 100000)
                        bLoadImage = true;
                }
            }
            catch
            {
                bLoadImage = true;
            }

            if (bLoadImage)
            {
                //convert Kodak YCC as 4:4:4
                string strExtension = FileUtilities.GetExtension(pi.strFullPath);
                short j = 0;
                // A mode of 4 tells the loader to decode Kodak Photo CD YCC data as 4:4:4. Every
                // other format uses mode 0.
                if (strExtension.ToLower() == Globals.HG_KODAK_PHOTO_CD_EXTENSION) j = 4;
                // This replaces the preview box's current image with the full-size one.
                GlobalsComplex.g_polyImage.PIP.load(pi.strFullPath, j); //..USE THIS FOR UNATTENDED IMG LOADING!!!!
                ImageInfo ii;
                ii = new ImageInfo();
                GlobalsComplex.g_polyImage.PIP.getImageInfo(out ii);
                pi.width = (int)ii.width;
                pi.height = (int)ii.height;
            }
            else
            {
                pi.width = Convert.ToInt32(strWidth);
                pi.height = Convert.ToInt32(strHeight);
            }
        }

        /// <summary>
        /// Read exif item
        /// </summary>
        /// <param name="strInfo"> Pointer to exif string </param>
        /// <param name="strName"> Name of item to be read </param>
        private string GetExifDataValue(ref string strInfo, string strName)
        {
            //bust up pesky string into smaller managable chunks..this is clutz, but it has to be done
            m_iTmpIdxBeg = strInfo.IndexOf(strName, 0) + strName.Length + 1;
            if (m_iTmpIdxBeg == strName.Length)
                return "";
            else
            {
                // This assumes every value ends in '\r'. If the last value in the string has no
                // line ending, Substring throws.
                m_iTmpIdxEnd = strInfo.IndexOf( '\r', m_iTmpIdxBeg);
                return strInfo.Substring(m_iTmpIdxBeg, m_iTmpIdxEnd - m_iTmpIdxBeg);
            }
        }

    }
}
