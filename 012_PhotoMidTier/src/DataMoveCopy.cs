using System;
using System.Data;

using PhotoGlobals;
using PhotoHelpers;
using PhotoDataAccess;

namespace PhotoMidTier
{
    /// <summary>
    /// Copies, moves or deletes image records in the database to match file operations, asking
    /// before it overwrites existing records.
    /// </summary>
    public class DataMoveCopy
    {
        private FolderDataView m_folderDataView = FolderDataView.Instance();
        private DataAccess m_dataAccess = new DataAccess();
        
        public DataMoveCopy() {}
        
        public void CopySelectedFilesData(DataRowView[] dataRows, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation, bool bDeleteFromBuckets)
        {
            // Files are handled first with flatten forced true, placing selected files straight in
            // the destination; folder contents then follow with the caller's flatten setting.
            this.FileDataOperations(dataRows, "", strDestFolder, true, enumFileDataOperation, bDeleteFromBuckets); //"true" below is a hack because we are actually copying or moving INDIVIDUAL files not a folder structure
            
            //Ok this is a little opaque...we have already copied all specified files/folders...
            //Let's HIJACK the object and update it with folders in this folder...basically we copy the filter...save it...reapply the incoming
            //object...then restore
            m_folderDataView.StoreCurrFilter();
            this.FolderDataOperations(dataRows, strDestFolder, bFlatten, enumFileDataOperation, bDeleteFromBuckets);
            m_folderDataView.RestoreFilter();
        }

        private void FolderDataOperations(DataRowView[] dataRows, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation, bool bDeleteFromBuckets)
        {
            foreach (DataRowView dataRow in dataRows)
            {
                if (Convert.ToBoolean(dataRow["is_a_folder"]))
                {
                    //Get the currently selected folder...
                    string strSrcFolder = Convert.ToString(dataRow["img_loc"]);
                    //Get all the subfolders...
                    m_folderDataView.SetFolderFilter_Like(strSrcFolder);
                    m_folderDataView.SortBy("folder_fullpath");
                    
                    //Perform the relevant operations...
                    DataRowView[] dataRowView = new DataRowView[m_folderDataView.m_folderDataView.Count];
                    // The rows are copied out first because later operations change the shared
                    // view while they run.
                    int iCnt = 0;
                    foreach (DataRowView aSubFolderDataRow in m_folderDataView.m_folderDataView)
                    {
                        dataRowView[iCnt++] = aSubFolderDataRow;
                    }
                    this.FileDataOperations(dataRowView, strSrcFolder, strDestFolder, bFlatten, enumFileDataOperation, bDeleteFromBuckets);
                    
                    //restore the dataview
                    m_folderDataView.RestoreFilter();
                }
            }
        }
        
        private void FileDataOperations(DataRowView[] dataRowView, string strSrcFolder, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation, bool bDeleteFromBuckets)
        {
			FileUtilities fileUtil = new FileUtilities();
            
            bool bIsAFolder = false;
            string strSrcFullPath = "";
            string strSrcFilename = "";
            string strSrcImgName = "";
            string strDestFullPath = "";
            
            enumOverrideChoice enumOverrideAnswer = enumOverrideChoice.eNo;
            
            ConfigSettings_ServerSideShared serverSettings = PhotoDataAccess.ConfigSettings_ServerSideShared.Instance();
            
            bool bISCopyOfflineSubmit = ( SettingsCurrentUser.ConvOffline_LocFolder != ""
                    && strDestFolder.StartsWith(SettingsCurrentUser.ConvOffline_LocFolder));
                
            PhotoInfo photoInfo = new PhotoInfo();
            // photoInfoTmp is reused across iterations and only some fields are reset each time,
            // so values from an earlier row can carry over.
            PhotoInfo photoInfoTmp = new PhotoInfo(); //We need this in case we perform a COPY operation, otherwise we whack the orig...

            // Records a file-operation timestamp before any change when auto-resync is turned on.
            if (Globals.g_bAutoReSyncOnAnyMachine)
            {
                m_dataAccess.WriteFileOperationMostRecent();
            }
            foreach (DataRowView dataRow in dataRowView)
            {
                
                bIsAFolder = Convert.ToBoolean(dataRow["is_a_folder"]);
                    strSrcFullPath = Convert.ToString(dataRow["img_loc"]);
                    if (!bIsAFolder)
                    {
                        try
                        {
                            if (enumFileDataOperation == FileDataOperation.eDeleteFile)
                            {
                                photoInfo.iImgId = Convert.ToInt32(dataRow["img_id"]);
                                m_dataAccess.DeleteImg(photoInfo.iImgId, bDeleteFromBuckets);
                            }
                            else 
                            {
                                strSrcFilename = FileUtilities.StripFilename(strSrcFullPath);
                                strSrcImgName = FileUtilities.StripPath(strSrcFullPath);
                                if (enumFileDataOperation != FileDataOperation.eDeleteFile) //unnecessary check but leaving in for now though...
                                {
                                    if (!bFlatten)
                                    {
                                        // The source folder's parent is stripped from the path and
                                        // the destination prefixed, keeping the hierarchy; with
                                        // src C:\a\b and dest D:\x, C:\a\b\c\p.jpg goes under
                                        // D:\x\b\c.
                                        string strSourceFilenameAdjusted = strSrcFilename.Replace(FileUtilities.GetParentFolder(strSrcFolder), "");
                                        strSourceFilenameAdjusted = FileUtilities.RemoveBackslash(strDestFolder) + strSourceFilenameAdjusted;
                                        photoInfoTmp.strFullPath = strSourceFilenameAdjusted;
                                        m_dataAccess.AddFolder(photoInfoTmp, Globals.FOLDERS_STATE_ONLINE);
                                        strDestFullPath = FileUtilities.EnsureBackslash(strSourceFilenameAdjusted) + strSrcImgName;
                                    }
                                    else
                                    {
                                        strDestFullPath = FileUtilities.EnsureBackslash(strDestFolder) + strSrcImgName;
                                    }
                                }
                                
                                bool bImgRecordExists = false;
                                bool bDuplicateDetected = false;
                                photoInfoTmp.strFullPath = strDestFullPath;
                                bImgRecordExists = m_dataAccess.ImgRecordExists(photoInfoTmp.strFullPath);
                                // An answer of Yes To All or No To All stops further prompts for
                                // the rest of this call.
                                if (bImgRecordExists && enumOverrideAnswer != enumOverrideChoice.eYesToAll && enumOverrideAnswer != enumOverrideChoice.eNoToAll)
                                {
                                    ObjectExists objectExists = new ObjectExists("Data Exists", "Data Record Exists for " + strDestFullPath);
                                    objectExists.ShowDialog();
                                    enumOverrideAnswer = objectExists.Choice;
                                }

                                if (!bImgRecordExists || enumOverrideAnswer == enumOverrideChoice.eYes || enumOverrideAnswer == enumOverrideChoice.eYesToAll)
                                {
                                    /* why not use dataRow here - Because it will fail when we're doing the COPY operation in the second go-round...
                                    *         and / or there is always a slim chance that it will fail here to due an out of sync FolderDv resync
                                    */
                                    //Need to remove old data if we're overriding...

                                    photoInfo.iImgId = Convert.ToInt32(dataRow["img_id"]);

                                    if (enumFileDataOperation == FileDataOperation.eMoveFile)
                                    {
                                        // When overwriting on a move, the existing destination id
                                        // is looked up before the move and that record is deleted
                                        // after it, so only the moved record stays.
                                        if (bImgRecordExists)
                                        {
                                            int iNewFoldersImgId = Convert.ToInt32(m_dataAccess.RetrieveImgId(strDestFullPath));
                                            m_dataAccess.MoveImg(photoInfo.iImgId, FileUtilities.StripFilename(strDestFullPath), strSrcImgName, bISCopyOfflineSubmit);

                                            m_dataAccess.DeleteImg(iNewFoldersImgId, bDeleteFromBuckets);
                                        }
                                        else
                                        {
                                            m_dataAccess.MoveImg(photoInfo.iImgId, FileUtilities.StripFilename(strDestFullPath), strSrcImgName, bISCopyOfflineSubmit);
                                        }
                                    }
                                    else
                                    {
                                        m_dataAccess.RetrieveImageData(photoInfo);
                                        // On a copy the source record is read and shallow-copied
                                        // so the original photoInfo is not rewritten with the
                                        // destination path.
                                        photoInfoTmp = photoInfo.ShallowCopy();
                                        photoInfoTmp.strFullPath = strDestFullPath;

                                        if (!bImgRecordExists)
                                        {
                                            photoInfoTmp.bIsAFolder = false;
                                            m_dataAccess.AddImage(ref photoInfoTmp, Globals.FOLDERS_STATE_ONLINE, true);
                                        }
                                        else
                                        {
                                            photoInfoTmp.iImgId = Convert.ToInt32(m_dataAccess.RetrieveImgId(photoInfoTmp.strFullPath));
                                        }
                                        
                                        if (bImgRecordExists)
                                            bDuplicateDetected = !m_dataAccess.CanUpdateExistingImgRecord(photoInfoTmp.iImgId, photoInfo);
                                        m_dataAccess.UpdateImageData(photoInfoTmp, bDuplicateDetected, bImgRecordExists, bISCopyOfflineSubmit);
                                        m_folderDataView.UpdateImageData_InMem(photoInfoTmp, (enumFileDataOperation == FileDataOperation.eCopyFile));
                                    }
                                }
                                else if (enumOverrideAnswer == enumOverrideChoice.eNo || enumOverrideAnswer == enumOverrideChoice.eNoToAll) 
                                {
                                    // Answering No or No To All skips this file's record; the
                                    // batch goes on.
                                    continue;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Reported as FileMoveCopy reports a failed file operation; the batch
                            // goes on with the next row.
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                    else //it is a folder...
                    {
                        if (enumFileDataOperation != FileDataOperation.eDeleteFile)
                        {
                            // Folder rows are only recreated when processing a subtree, when
                            // strSrcFolder is non-empty; top-level selected folders are not
                            // rebuilt.
                            if (strSrcFolder.Length > 0) //Don't mess with our PC structure, only the ones that have been completely rebuilt
                            {
                                string strFolderFilename = strSrcFullPath.Replace(FileUtilities.GetParentFolder(strSrcFolder), "");
                                strFolderFilename = FileUtilities.RemoveBackslash(strDestFolder) + strFolderFilename;
                                //Need to create the DB data structure...
                                photoInfoTmp.strFullPath = strFolderFilename;
                                m_dataAccess.AddFolder(photoInfoTmp, Globals.FOLDERS_STATE_ONLINE);
                                photoInfoTmp.bIsAFolder = true;
                                m_dataAccess.AddImage(ref photoInfoTmp, Globals.FOLDERS_STATE_ONLINE, true);
                            }
                        }
                    }
            }
        }
        
        /// <summary>
        /// This method is used in the writing of AutoDataSync information for the UnMatched screen.
        /// </summary>
        public void CopyImgData(PhotoInfo srcPhotoInfo, int iTargetImgId)
        {
            //We fake out an update in the DB Validating, so this approach is deceptively simple...
            PhotoInfo destPhotoInfo = srcPhotoInfo.ShallowCopy();
            destPhotoInfo.iImgId = iTargetImgId;
            // The flags mark this as an existing record, a duplicate and an offline submit, so the
            // target id is updated in place rather than inserted.
            m_dataAccess.UpdateImageData(destPhotoInfo, true, true, true);
            m_folderDataView.UpdateImageData_InMem(destPhotoInfo, true);
        }

    }
}
