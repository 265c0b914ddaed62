using System;
using System.Collections;


using PolyImageProNet;
using System.Windows.Forms;
using PhotoGlobals;
using PhotoHelpers;
using PhotoDataAccess;
using com.rendaria.lorroria.security;


namespace PhotoMidTier
{
    /// <summary>
    /// Imports a folder tree into the catalog database, either in place (online) or after
    /// converting it into an offline archive.
    /// </summary>
    public class FileMgmt
    {
        ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();
        /// <summary>
        /// This list is passed to AddRootFolder for offline imports. Nothing shown here adds items
        /// to it.
        /// </summary>
        ArrayList m_alOfflineOrgPaths = new ArrayList();

        //******************************
        // Online Files
        //******************************

        //------------------------------------------------------
        // AddOnlineRootFolder() - Top level function that walks a folder, input to DB
        // 
        // Input:    string strFolder        - folder to process, we'd expect it to be top level folder...
        //           bool bThumbsStoredInDB  - are we required to create thumbs and put in DB?
        //
        // Returns:  n/a
        //------------------------------------------------------
        public void AddOnlineRootFolder(string strFolder, bool bThumbsStoredInDB, Globals.DBGForms formToNotify)
        {
            // setting intialize parameters for AddRootFolder:  
            // strOnOrOffline = FOLDERS_STATE_ONLINE
            // photoInfo = empty
            // alOfflineOrgPaths = empty
            AddRootFolder(strFolder, Globals.FOLDERS_STATE_ONLINE, new PhotoInfo(), null, bThumbsStoredInDB, formToNotify);
        }


        //******************************
        // Offline Files
        //******************************

        //------------------------------------------------------
        // AddOfflineRootFolder() - Top level function that walks a folder (CURRENTLY NEEDS TO BE ORG FOLDER WE FIND ON DISK), input to DB
        // 
        // Input:    string strFolder        - folder to process, we'd expect it to be top level ORG folder...
        //           PhotoInfo photoInfo     - (empty or with changes) we most likely will have a class member version to use instead
        //           
        // Returns:  n/a
        //------------------------------------------------------
        public void AddOfflineRootFolder(string strFolder, PhotoInfo photoInfo,
                                         ListBox lbFileList, PolyImageBox imgboxPreview, Form formToNotify)
        {
            // SO, this folder is the ORG folder that we create - but we need a new folder that has the photos in the right folders so 
            //    it supports off-line browsing can be done by itself!!!
            //    __Step 1___ - convert the folder so the new loc folder is created with all photos in it
            //    __Step 2___ - THEN call AddRootFolder() with strLocFolder


            ConvConfig convConfig = new ConvConfig();
            convConfig.LoadSettings_Offline();
            PerformConversion converter = new PerformConversion(convConfig, lbFileList, imgboxPreview, false);

            // Conversion must finish before the import, because the database records are built
            // from the loc folder it produces, not from strFolder.
            converter.ConvFolder(strFolder, true);   // <-- Note that this function creates the right loc folder with photos

            string strLocFolder = PhotoGlobals.SettingsCurrentUser.ConvOffline_LocFolder;

            // show debug info
            if (lbFileList != null)
            {
                // Overwrites the last status line instead of adding a new one. This needs at least
                // one item in the list, which the conversion above is counted on to have written.
                lbFileList.Items[lbFileList.Items.Count - 1] = "Adding records to the database...";
                lbFileList.SelectedIndex = lbFileList.Items.Count - 1;
            }


            // setting intialize parameters for AddRootFolder:  
            // strOnOrOffline = FOLDERS_STATE_ARCHIVED
            // photoInfo = info from Preferences screen so converstionPath, conversionFormat are set so we can set with caller
            // alOfflineOrgPaths = list of all org folders - conversion used this to so we will have it too now...
            this.AddRootFolder(strLocFolder, Globals.FOLDERS_STATE_ARCHIVED, photoInfo, m_alOfflineOrgPaths, true, 0);
        }


        //------------------------------------------------------
        // AddRootFolder() - Top level function that walks a folder, input to DB
        // 
        // Input:    string strFolder 
        //           string strOnOrOffline - specify folder state to set - online or archived  
        //           bool bThumbsStoredInDB, 
        //           PhotoInfo photoInfo,  - mostly patterned for conversion, others may use
        //           ArrayList alOfflineOrgPaths - patterned for conversion, others use
        //
        // Returns:  n/a
        //------------------------------------------------------
        private void AddRootFolder(string strFolder, string strOnOrOffline,
                                   PhotoInfo photoInfo, ArrayList alOfflineOrgPaths, bool bThumbsStoredInDB, 
                                   Globals.DBGForms formToNotify)
        {
            // Every failure below is only logged, so the caller never learns that the import
            // failed or stopped partway.
            DBGLogging.Log("In FileMgmt.AddRootFolder for " + strFolder);

            try
            {
                BuildDatabase buildDB = new BuildDatabase();

                //Create class that holds in memory representation of folders, files before we insert into DB
                FolderStructure folderStructure = new FolderStructure();

                // add root folder so that we will show up in DB folder list
                folderStructure.AddRootFolder(strFolder, strOnOrOffline);


                // --------------------------------------------------------------------------------
                // Insert root folder and set it as sharble to group
                // NOTE:  IT WILL BE AUTOMATICALLY SET TO OWNER BY STORED PROC!!!!!!
                // --------------------------------------------------------------------------------
                DataAccess da = new DataAccess();
                // The shared photoInfo is changed here, so the caller's object ends up describing
                // the root folder after the call.
                photoInfo.bIsAFolder = true;
                photoInfo.strFullPath = strFolder;

                // mkae this folder a UNC path in DB if needed (0 = standalone)
                if (m_configSettings.GetIntColumn(ConfigSettings_ServerSideShared.SETTINGS_ClientServerMode, ConfigSettings_ServerSideShared.DEF_ClientServerMode) != 0)
                {
                    // In client-server mode, the drive-letter path is rewritten to the configured
                    // server share before it is saved, so other machines can resolve it. Only the
                    // saved path changes; strFolder is still used below for reading the disk.
                    photoInfo.strFullPath = FileUtilities.DriveLetterToNetworkRoot(photoInfo.strFullPath, m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_ServerAndShareName, ConfigSettings_ServerSideShared.DEF_ServerAndShareName));
                }

                // Passed by ref: after this call photoInfo.iFolderId holds the new record's id,
                // which the permissions step needs.
                da.AddImage(ref photoInfo, strOnOrOffline, false);

                // Update sort - we need to do this for folders too since sub folder sorting is based on it!
                if (strOnOrOffline == Globals.FOLDERS_STATE_ARCHIVED)
                {
                    // Runs only for archived imports. Online folders keep their import date as the
                    // sort value.
                    da.UpdateImageData(photoInfo, false, true, true);
                }
                // ONLINE: let imported date set as sort column

                // ---------------------
                // Permisions
                // ---------------------
                if (da.SuperAdminCredentialsExists() && Globals.g_bPermisionsEnforced)
                    UserContext.SetRootFolderPermissions(photoInfo.iFolderId);


                //-------------------------------------------
                // Go through files, one at a time, building memory object
                //--------------------------------------------
                folderStructure.BuildFromDisk(strFolder);


                //--------------------------------------------------
                // Go through memory objects, building DB records 
                //---------------------------------------------------
                Globals.g_tbOnlineDropStatus.AppendText("\r\nMining details and writing database records for each file in:\r\n" + FileUtilities.StripPath(strFolder) + "\r\n");

                // Only files that BuildFromDisk found as new are written, and they get the same
                // online or archived state as the root folder.
                buildDB.AddFiles(folderStructure.GetNewFilesEnumerator(), strOnOrOffline, bThumbsStoredInDB, formToNotify);

                Globals.g_tbOnlineDropStatus.AppendText("\r\n");
            }
            catch (Exception ex)
            {
                DBGLogging.Log("Exception in FileMgmt.AddRootFolder() for " + strFolder + ".\r\nMessage: " + ex.Message);
            }
        }
    }


   
}
