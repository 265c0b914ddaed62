using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.IO;
using System.Windows.Forms;
using PhotoDataAccess;
using PhotoHelpers;
using PolyImageProNet;
using PhotoGlobals;

namespace PhotoMidTier
{
    public class PerformConversion
    {
        public string strMsg;
        static public string strSupportedExtenstions = Globals.EXT_LIST_Photo;

        private ExternalImageConvert m_gimpXcf = null;
        public ConvConfig m_convConfig = null;
        protected CSFileFormats m_FileFormats = CSFileFormats.GetInstance();

        private ListBox m_lbFileList = null;
        private PolyImageBox m_imgboxPreview = null;

        private bool m_bPngXcfToJpg = false;

        public List<PhotoInfo> m_listPIOutputLocations = new List<PhotoInfo>();

        private FolderDataView m_folderDataView = FolderDataView.Instance();

        public PerformConversion(ConvConfig convConfig, ListBox lbFileList, PolyImageBox imgboxPreview, bool bPngXcfToJpg)
        {
            m_convConfig = convConfig;
            m_lbFileList = lbFileList;
            m_imgboxPreview = imgboxPreview;

            m_bPngXcfToJpg = bPngXcfToJpg;
        }

        public void Beta()
        {
            for ( ; ; )
            {
                return;
            }
        }
        /// <summary>
        /// Clears previous results first, so the output list only covers this batch. The cancel
        /// flag is checked after each file.
        /// </summary>
        public void ConvDataViewList(DataRowView[] dataRows)
        {
            m_listPIOutputLocations.Clear();

            foreach (DataRowView drvFolder in dataRows)  // folder loop
            {
                ConvFile(Convert.ToString(drvFolder["img_loc"]), Convert.ToInt32(drvFolder["img_id"]));
                if (Globals.g_bCancelProcessingHitByUser)
                    return;
            }
        }

        /// <summary>
        /// Converts the files first, then recurses into subfolders. Subfolders are always handled
        /// as temp folders (bIsTempFolder defaults to true), so their files get image id -1 with no
        /// database lookup. An access error skips the rest of that folder.
        /// </summary>
        public void ConvFolder(string strFolder, bool bIsTempFolder = true)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(strFolder);
                DirectoryInfo[] aDi = di.GetDirectories();
                FileInfo[] aFi = di.GetFiles();
                foreach (FileInfo fi in aFi)
                {
                    if (!bIsTempFolder)  // gotta look up in db
                        ConvFile(fi.FullName, m_folderDataView.GetImgIdFromPath_InMem(fi.FullName));
                    else
                        ConvFile(fi.FullName, -1);
                }
                foreach (DirectoryInfo dirInfo in aDi)
                {
                    string strFullFolderToConvert = dirInfo.FullName;
                    ConvFolder(strFullFolderToConvert);   // recursion!
                }
            }
            catch (UnauthorizedAccessException)
            {
                // ignore, just skip rather then holding up the entire process
            }
        }

        /// <summary>
        /// Converts one file, logs progress to the list box, and returns the output path. Non-photo
        /// files return an empty path but are still recorded. Skipped existing files return early
        /// and are not added to m_listPIOutputLocations.
        /// </summary>
        public string ConvFile(string strFN, int iImgId)
        {
            string strConversionStatus = string.Empty;
            string strConvertedFileFullPath = string.Empty;

            PhotoInfo pi = new PhotoInfo();
            pi.iImgId = iImgId; // -1 if we have no db

            if (FileUtilities.IsPhotoFile(strFN) || FileUtilities.IsGhostConvToViewFile(strFN))
            {
                string strNewExt = FileUtilities.ReplaceExtension(strFN, m_convConfig.m_strOutputFormat);
                strConvertedFileFullPath = GetOutputLocation(strNewExt, iImgId.ToString());
                if (m_convConfig.m_bSkipExistingDestFiles
                    && FileUtilities.FileExists(strConvertedFileFullPath))
                {
                    if (m_lbFileList != null)
                    {
                        m_lbFileList.Items.Add(strFN + "...already exists, skipping conversion.");
                        m_lbFileList.SelectedIndex = (m_lbFileList.Items.Count - 1);
                        m_lbFileList.Update();
                        // DoEvents keeps the form responsive and lets the cancel flag be set
                        // between files.
                        Application.DoEvents();
                    }

                    pi.strFullPath = strConvertedFileFullPath;
                    return strConvertedFileFullPath;
                }
                if (m_lbFileList != null)
                {
                    m_lbFileList.Items.Add(strFN + "...");
                    m_lbFileList.SelectedIndex = (m_lbFileList.Items.Count - 1);
                    m_lbFileList.Update();
                    Application.DoEvents();
                }

                // CONVERT !
                strConversionStatus = DoConversion(strFN, iImgId.ToString(), ref strConvertedFileFullPath);

                if (m_lbFileList != null)
                {
                    // Replaces the pending "..." entry added above with the final status.
                    m_lbFileList.Items[m_lbFileList.Items.Count - 1] = strFN + strConversionStatus;
                    m_lbFileList.SelectedIndex = (m_lbFileList.Items.Count - 1);
                }

            }
            pi.strFullPath = strConvertedFileFullPath;
            m_listPIOutputLocations.Add(pi);
            return strConvertedFileFullPath;
        } // Convert




        public string DoConversion(string strFN, string strImgId, ref string strConvertedFileFullPath)
        {
            strMsg = "";
            bool bConvBeforeLoad = false;
            try
            {
                if (FileUtilities.GetExtension(strFN).ToLower() == ".xcf"
                    || FileUtilities.IsGhostConvToViewFile(strFN))
                {
                    if (m_gimpXcf == null)
                        m_gimpXcf = new ExternalImageConvert();

                    // GIMP - CONVERSION - in place, can find file until we create (has same extension as PNG in some cases, so we must convert first)
                    // remember, remember, remember and not just with xcf:
                    // When using GIMP, you always save to the same source image name and file type.  GIMP does NOT allow you
                    // to convert to say .png with a -o name.  You can say source.xcf -o file.png and all it does is make a copy
                    // WITHOUT the underlying layered change.  COMPLETELY UNACCEPTABLE!!!!
                    // you ALWAYS have to convert to xcf extension (we always call with -o name so we don't overwrite the orig source file)
                    // then load the converted xcf and save to the dest location with the dest extension (jpg or png currently)
                    strFN = m_gimpXcf.Convert(strFN, 0, 0,
                    GetOutputLocation(strFN, strImgId));
                    bConvBeforeLoad = true;
                }

                // The code after this block also uses m_imgboxPreview without a null check, so a
                // conversion needs a preview box.
                if (m_imgboxPreview != null)
                {
                    m_imgboxPreview.PIP.autoRotate = PhotoDataAccess.Utils.AnAutoRotateImage(strFN);

                    // GIMP page use in Preview Load - BRING GIMP IMAGE INTO PREVIEW WINDOW
                    short imgPageNum = FileUtilities.GetImgPageNum(strFN);
                    m_imgboxPreview.PIP.load(strFN, imgPageNum);
                    m_imgboxPreview.Update();
                    Application.DoEvents();
                }
                // After an XCF or ghost conversion, strFN already points to the output location,
                // so it must not be mapped a second time.
                if (!bConvBeforeLoad)
                    strFN = GetOutputLocation(strFN, strImgId);

                string strConvertTo = m_convConfig.m_strOutputFormat;
                if (strConvertTo != "NO CHANGE")
                {
                    // A PNG output path keeps its extension unless PNG/XCF-to-JPG is on, matching
                    // the format kept at save time below.
                    if (FileUtilities.GetExtension(strFN).ToLower() != ".png" || m_bPngXcfToJpg)
                    {
                        // Assumes the path has a dot; with none, LastIndexOf returns -1 and
                        // Substring throws, which the catch below reports as the status.
                        strFN = strFN.Substring(0, strFN.LastIndexOf('.'));
                        strFN = strFN + "." + strConvertTo;
                    }
                }

                // Must get the output file into the preview window first:
                ImageInfo imageInfo = new ImageInfo();
                // The preview now holds the source image, so these are the source dimensions; they
                // seed GetHeightWidth and bound the resize below.
                m_imgboxPreview.PIP.getImageInfo(out imageInfo);
                int iPIPDestHeight = (int)imageInfo.height;
                int iPIPDestWidth = (int)imageInfo.width;

                bool bAutomatedResize = false;
                bAutomatedResize = GetHeightWidth(ref iPIPDestHeight, ref iPIPDestWidth);

                if (bAutomatedResize)
                {
                    // Only shrink: a target larger than the source is clamped back to the source
                    // size, and a zero source size leaves the target as it is. Example: a 1024x768
                    // source with the 2048x1536 preset stays 1024x768 and no resize runs.
                    if (imageInfo.height != 0 && imageInfo.height < iPIPDestHeight)
                        iPIPDestHeight = (int)imageInfo.height;
                    if (imageInfo.width != 0 && imageInfo.width < iPIPDestWidth)
                        iPIPDestWidth = (int)imageInfo.width;

                    if (imageInfo.height != iPIPDestHeight || imageInfo.width != iPIPDestWidth)
                        m_imgboxPreview.PIP.opResize((short)iPIPDestWidth, (short)iPIPDestHeight, ResampleType.RES_T_SHRINK, true);
                }

                // PREVIEW WINDOW - SAVE - from there save to cmb selected destination folder, and cmb selected type (as PIP opens and saves to modify, based on extension)
                // PARAMETERS
                if (strConvertTo == "jpg")
                {
                    m_imgboxPreview.PIP.setJPEGParams((short)m_convConfig.m_iJpgQty, .1, false, false);
                }

                // we now need the image properties, to know if it's png or jpg to recognize the transparency issue and merge transparency for jpgs
                FormatType formatType = m_FileFormats.GetPolyImageFormatType(strConvertTo);
                // Uses the source format, not the target; a PNG source is always flattened onto
                // white, and it keeps PNG as its save format unless PNG/XCF-to-JPG is on.
                if (imageInfo.format == FormatType.FIO_PNG)
                {
                    m_imgboxPreview.PIP.mergeTransparency(System.Drawing.Color.White);
                    if (!m_bPngXcfToJpg) // this includes gimp conversions to xcf...
                        formatType = FormatType.FIO_PNG;
                }
                if (!m_imgboxPreview.PIP.save(strFN, formatType, false))
                {
                    strMsg = " - Conversion failed.";
                    strMsg += " -> " + m_imgboxPreview.PIP.lastErrorMessage;
                }
                else
                {
                    strMsg = " - OK";
                    // anything you do to the settings will be there when you save... (disregard settings used to load).
                    IPTCMetaData iptcRevised = new IPTCMetaData(strFN);
                    iptcRevised.EmptyIPTCMetadata();

                }
                // Watermarks run whether or not the save succeeded.
                if (m_convConfig.m_bWatermarksOn) // watermarks
                    Watermarks.AddTxtAndImgWatermark(strFN);
            }
            catch (Exception ex)
            {
                // Any exception becomes the status text shown next to the file in the list, so one
                // bad file does not stop the batch.
                strMsg = "Exception: " + ex.Message;
                PhotoGlobals.DBGLogging.Log("Exception in DoConversion(). Message: " + ex.Message);
            }

            return strMsg;
        } // DoConversion

        /// <summary>
        /// Maps a source path to its output path according to m_iLocType: 1 is a fixed destination
        /// folder, optionally mirroring the source tree; 2 is a destination subfolder; 3 is a
        /// subfolder of the source folder. Type 4 and unknown types return the path unchanged.
        /// Folders are created as a side effect.
        /// </summary>
        private string GetOutputLocation(string strFN, string strImgId)
        {
            string strDestFolder;
            if (m_convConfig.m_iLocType == 1) // use specified dest folder
            {
                strDestFolder = m_convConfig.m_strDestFolder;
                if (m_convConfig.m_bMirrorFolderStruct)
                {
                    strDestFolder = FileUtilities.AppendFolderNames(strDestFolder, FileUtilities.StripFilename(strFN));
                    if (!FileUtilities.FolderExists(strDestFolder))
                    {
                        FileUtilities.CreateFolder(strDestFolder, false);
                    }
                }
                string strSrcFN = strFN;
                // strip off folder and put it back on...
                strFN = strFN.Substring(strFN.LastIndexOf('\\') + 1);
                strFN = Path.Combine(strDestFolder, strFN);
                if (m_convConfig.m_bUniqueFilenamesBasedOnPath)
                {
                    strFN = Path.Combine(strDestFolder, FileUtilities.ConvertPathToUniqueFilename(strSrcFN, strImgId));
                }
            }
            else if (m_convConfig.m_iLocType == 2) // dest subfolder
            {
                strMsg = "Gotta have drop src root before this configuration is supported.";
                string strFolder = strFN.Substring(0, strFN.LastIndexOf('\\'));
                strFN = strFN.Substring(strFN.LastIndexOf('\\') + 1);
                strDestFolder = m_convConfig.m_strDestFolder;
                string strFullDestFolder;
                if (strDestFolder.StartsWith("\\"))
                    strFullDestFolder = strFolder + strDestFolder;
                else
                    strFullDestFolder = strFolder + "\\" + strDestFolder;

                // This replaces the value built above, so for type 2 the folder comes from
                // AppendFolderNames.
                strFullDestFolder = FileUtilities.AppendFolderNames(strDestFolder, strFolder);
                if (!FileUtilities.FolderExists(strFullDestFolder))
                {
                    FileUtilities.CreateFolder(strFullDestFolder, false);
                }

                strFN = strFullDestFolder + "\\" + strFN;
            }
            else if (m_convConfig.m_iLocType == 3)  //same as src
            {
                // Needs a backslash in the path; without one, Substring(0, -1) throws.
                string strFolder = strFN.Substring(0, strFN.LastIndexOf('\\'));
                strFN = strFN.Substring(strFN.LastIndexOf('\\') + 1);
                strDestFolder = m_convConfig.m_strDestFolder;
                string strFullDestFolder;
                // Accepts a subfolder name with or without a leading backslash. Example: C:\pics
                // with either "conv" or "\conv" gives C:\pics\conv.
                if (strDestFolder.StartsWith("\\"))
                    strFullDestFolder = strFolder + strDestFolder;
                else
                    strFullDestFolder = strFolder + "\\" + strDestFolder;
                if (!FileUtilities.FolderExists(strFullDestFolder))
                {
                    FileUtilities.CreateFolder(strFullDestFolder, false);
                }
                strFN = strFullDestFolder + "\\" + strFN;
            }
            else if (m_convConfig.m_iLocType == 4) // delete - covered by src
            { }

            return strFN;
        }

        private bool GetHeightWidth(ref int iHeight, ref int iWidth)
        {
            switch (m_convConfig.m_iSizeType)
            {
                // An unknown preset number leaves the incoming source size, so the check below
                // returns false.
                case 2:
                    switch (m_convConfig.m_iStdSizeChosen)
                    {
                        case 1: // 2048x1536
                            iWidth = 2048;
                            iHeight = 1536;
                            break;
                        case 2: // 1280x1024
                            iWidth = 1280;
                            iHeight = 1024;
                            break;
                        case 3: //"1024x768":
                            iWidth = 1024;
                            iHeight = 768;
                            break;
                        case 4: // "800x600":
                            iWidth = 800;
                            iHeight = 600;
                            break;
                        case 5: // "640x480":
                            iWidth = 640;
                            iHeight = 480;
                            break;
                        case 6: // "400x300":
                            iWidth = 400;
                            iHeight = 300;
                            break;
                        case 7: // "200x150":
                            iWidth = 200;
                            iHeight = 150;
                            break;
                    }
                    break;
                case 3:
                    iHeight = m_convConfig.m_iCustomHeight;
                    iWidth = m_convConfig.m_iCustomWidth;
                    break;
                case 4: // leave size alone and don't resize
                    break;
            }

            // Size type 4 means no resize. For the other types, a target equal to the current
            // image size also counts as no resize.
            if (m_convConfig.m_iSizeType == 4)
                return false; // no resize requested, leave size alone
            else
            {
                // but the pip height and width may be defaults, but to conserve sizing down gif's for instance, check this
                PolyImageProNet.ImageInfo imageInfo = new ImageInfo();
                m_imgboxPreview.PIP.getImageInfo(out imageInfo);
                if (iHeight == imageInfo.height && iWidth == imageInfo.width)
                    return false;
                else
                    return true;
            }
        }

        void EnsureFolderExists(string strConfigFolder)
        {

        }
    } // PerformConversion
}
