using System;
using System.Data;
using System.IO;

using PhotoHelpers;
using PhotoDataAccess;

namespace PhotoMidTier
{
    /// <summary>
    /// Removes empty folders from disk and removes folder records from the database for a selected
    /// folder and all of its subfolders.
    /// </summary>
    public class DeleteFilesAndData
    {
        private FolderDataView m_folderDataView = FolderDataView.Instance();
        private DataAccess m_dataAccess = new DataAccess();
        
        public DeleteFilesAndData() {}
        
        public void CleanupEmptyFolders(DataRowView[] dataRows, bool bDataOnly)
        {
            foreach (DataRowView dataRow in dataRows)
            {
                if (Convert.ToBoolean(dataRow["is_a_folder"]))
                {
                    //Get the currently selected folder...
                    string strSrcFolder = Convert.ToString(dataRow["img_loc"]);
                    //Get all the subfolders...
                    m_folderDataView.FoldersOnly();
                    m_folderDataView.SortBy("img_loc");
                    m_folderDataView.SetFolderFilter_Like(strSrcFolder);

                    DataRowView[] dataRowView = new DataRowView[m_folderDataView.m_folderDataView.Count];
                    int iCnt = 0;
                    foreach (DataRowView aSubFolderDataRow in m_folderDataView.m_folderDataView)
                    {
                        dataRowView[iCnt++] = aSubFolderDataRow;
                    }
                    // Disk removal comes first unless only data is cleaned up, but the data records
                    // are deleted for every folder, including folders that were not empty on disk.
                    if (!bDataOnly)
                        this.DeleteFileFolders(dataRowView);
                    this.DeleteDataFolders(dataRowView);
                    
                    //Unshow folders...and sort it back by image ID
                    m_folderDataView.SortBy("");
                    m_folderDataView.RestoreFilter();
                }
            }
        }
        
        /// <summary>
        /// Removes an empty directory, and in the case that it is only thumbs.db, that goes too..
        /// Recall this is only INITIATED when a 'real' file / folder is mvoed or deleted...
        /// **This is a performance hocum, and t does have the unintended side-effect of blasting the user's
        ///   file-system ...so it can be turned off in PhotoConfig.
        /// </summary>
        /// <param name="dataRows"></param>
        private void DeleteFileFolders(DataRowView[] dataRows)
        {
            string strFolder;
            foreach (DataRowView dataRow in dataRows)
            {
                try
                {
                    strFolder = Convert.ToString(dataRow["img_loc"]);
					//This method is what removes the thumbs.db's...
                    DirectoryInfo dirInfo = new DirectoryInfo(strFolder);
                    dirInfo.Refresh();
                    // A folder whose only file is thumbs.db counts as empty: that file goes to the
                    // recycle bin, which lets the next check remove the folder.
                    if (dirInfo.GetFiles().GetLength(0) == 1 && dirInfo.GetDirectories().GetLength(0) == 0)
                    {
                        FileInfo[] fileInfo = dirInfo.GetFiles();
                        foreach (FileInfo aFile in fileInfo)
                        {
                            if (aFile.Name.ToLower().CompareTo("thumbs.db") == 0)
                            {
                                FileUtilities.DeleteToRecycleBin(aFile.FullName);
                            }
                        }
                    }
                    //but this is the one that ALSO whacks the file system directories too...
                    if (dirInfo.GetFiles().GetLength(0) + dirInfo.GetDirectories().GetLength(0) == 0)
                    {
                        FileUtilities.DeleteToRecycleBin(strFolder);
					}
                }
                catch (Exception ex)
                {
                    // A folder that is missing or locked is only logged, and the loop moves on.
                    Console.WriteLine(ex.Message);
                }
            }
        }
        
        private void DeleteDataFolders(DataRowView[] dataRows)
        {
            foreach (DataRowView dataRow in dataRows)
            {
                int iFolderId = Convert.ToInt32(dataRow["folder_id"]);
                int iFolderImgId = Convert.ToInt32(dataRow["img_id"]);
                m_dataAccess.DeleteFolder(iFolderId, iFolderImgId);
            }
        }

    }
}
