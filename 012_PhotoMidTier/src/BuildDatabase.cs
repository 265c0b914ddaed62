using System;
using System.Collections;
using System.Windows.Forms;

using PolyImageProNet;
using PhotoHelpers;
using PhotoGlobals;
using PhotoDataAccess;

namespace PhotoMidTier
{
    /// <summary>
    /// Used to synch up a number of images within a folder with the database. First, new images are added, then
    /// images representing old or updated files are removed. Finally, the database is linked to the folder.
    /// </summary>
    public class BuildDatabase
    {
        /// <summary>
        /// Brings files from an enumerator into the database as folder and image records, with
        /// metadata, optional reverse geocoding and thumbnails.
        /// </summary>
        private DataAccess m_dataAccess = new DataAccess();
        private Thumbs thumbs = new Thumbs();
        private PhotoDataAccess.ConfigSettings_ServerSideShared m_configSettings = PhotoDataAccess.ConfigSettings_ServerSideShared.Instance();
        private Boolean m_bWriteIPTCDataToFile = false;

        private Boolean m_bReverseGeoCodingOn = false;
        IPTCMetaData m_iptcMetaData = null;
        GeocodingReverseUtils m_rgcUtils = null;

        public BuildDatabase()
        {
            // Both flags are read once when the object is built, so later config changes apply
            // only to new instances.
            m_bReverseGeoCodingOn = m_configSettings.GetBoolColumn(ConfigSettings_ServerSideShared.SETTINGS_RGC_AutoAdd,
                ConfigSettings_ServerSideShared.DEF_RGC_AutoAdd);
            m_bWriteIPTCDataToFile = m_configSettings.GetBoolColumn(ConfigSettings_ServerSideShared.SETTINGS_WriteIPTCDataToFile,
                ConfigSettings_ServerSideShared.DEF_WriteIPTCDataToFile);
        }

        /// <summary>
        /// Call this method to synch up the database with the current folder contents.
        /// </summary>
        public void AddFiles(IEnumerator e, string strOnOrOffline, bool bThumbsStoredInDB, Globals.DBGForms formToNotify)
        {
            PhotoGlobals.DBGLogging.Log("in BuildDatabase.AddFiles for IEnumerator");

            PhotoDataAccess.ConfigSettings_ServerSideShared dbSettings = PhotoDataAccess.ConfigSettings_ServerSideShared.Instance();
            int iClientServerState = dbSettings.GetIntColumn(ConfigSettings_ServerSideShared.SETTINGS_ClientServerMode,
                ConfigSettings_ServerSideShared.DEF_ClientServerMode);

            MetaDataReader metaDataReader = new MetaDataReader();
            PolyImageBox m_polyImageBox = new PolyImageBox();
            DataAccess dataAccess = new DataAccess();

            GeocodingReverseAdvancedSettings advSettingsRGC = null;
            // The geocoding settings are read once per batch and not for each file.
            if (m_bReverseGeoCodingOn)
            {
                advSettingsRGC = new GeocodingReverseAdvancedSettings();
                advSettingsRGC.ReadGeocodingReverseSettings(); 
            }

            while (e.MoveNext())
            {
                Boolean bIsAFolder = ((PhotoInfo) e.Current).bIsAFolder;

                if (bIsAFolder)
                {
                    // Folders get a folder record and also go through AddImage as placeholder
                    // rows, but metadata is not loaded for them.
                    dataAccess.AddFolder((PhotoInfo)e.Current, strOnOrOffline);
                }

                PhotoInfo photoInfoTmp = (PhotoInfo)e.Current;
                if (!bIsAFolder)
                    photoInfoTmp = metaDataReader.LoadExistingMetadata(photoInfoTmp, iClientServerState, true);
                
                //Do the Reverse GeoCoding call NOW so the RGC data is included in the DB update that follows...
                if (m_bReverseGeoCodingOn && !bIsAFolder)
                {
                    m_rgcUtils = new GeocodingReverseUtils();
                    m_rgcUtils.GetReverseGeoCodeAddress(photoInfoTmp, advSettingsRGC);

                    if (m_bWriteIPTCDataToFile)
                    {
                        m_iptcMetaData = new IPTCMetaData(photoInfoTmp.strFullPath);
                        m_iptcMetaData.WriteIPTCMetadata_GeocodeReverseOnly(photoInfoTmp, advSettingsRGC);
                    }
                }
                    

                bool bAdded = dataAccess.AddImage(ref photoInfoTmp, strOnOrOffline, true);
 
                if (bThumbsStoredInDB && bAdded)
                {
                    // Thumbnails are only written for newly added non-folder images that have none
                    // stored yet.
                    if (!bIsAFolder && !m_dataAccess.ThumbExistsInDB(photoInfoTmp.iImgId)) //don't waste time writing out a folder that really is only a placeholder
                        thumbs.AddThumbToDB(ref photoInfoTmp, m_polyImageBox, photoInfoTmp.strFullPath, false, true, false);
                }

                //NOTE: In theory you can use the exact same call for the FormResync calc - because we only pass referecnes - they updated with minimal extraneous stuff...
                if (formToNotify == Globals.DBGForms.eOnlineDropSubMenuItem)
                {
                    if (Globals.g_tbOnlineDropStatus != null)
                    {
                        if (!bIsAFolder)
                        {
                            Globals.g_tbOnlineDropStatus.AppendText("X");
                            Globals.g_progressbarOnlineDropStatus.Increment(1);
                            // The label is parsed as an int to count up, so it must already hold a
                            // number or this throws.
                            Globals.g_labelFilesProcessed.Text = (Convert.ToInt32(Globals.g_labelFilesProcessed.Text) + 1).ToString(); ;
                            Globals.g_tbOnlineDropStatus.Update();
                            // DoEvents keeps the UI responsive and shows progress while this loop
                            // runs on the UI thread.
                            System.Windows.Forms.Application.DoEvents();
                        }
                    }
                }
                else if (formToNotify == Globals.DBGForms.eFormResyncAndMoveImages)
                {
                    Globals.g_progressbarResync.Increment(1);
                    Globals.g_progressbarResync.Refresh();
                    System.Windows.Forms.Application.DoEvents();
                }
                PhotoGlobals.DBGLogging.Log("BuildDatabase.AddFiles added [" + photoInfoTmp.strFullPath + "]");
            }
        }

    }
}
