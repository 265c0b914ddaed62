/*
 * Copies, moves or deletes the files behind selected photo rows and rebuilds folder trees on disk.
 * CopySelectedFiles runs FileDiskOperations over the selected rows first, then
 * FolderDiskOperations expands each selected folder through the shared FolderDataView and runs
 * FileDiskOperations again for its rows. A cancel in the file-exists dialog sets a flag that stops
 * every later pass. RecursiveMoveCopy and RecursiveCopyToFlatFolder work straight from the disk
 * instead, and flatten each subfolder tree into a single destination folder.
 */
using PhotoHelpers;
using PhotoGlobals;
using System;
using System.IO;
using System.Drawing.Imaging;
using PhotoDataAccess;
using System.Windows.Forms;
using System.Data;
using PhotoDisplayInfo;
using SharedCrossProjects;

namespace PhotoMidTier
{
	public class FileMoveCopy
	{
        /// <summary>
        /// Shared FolderDataView instance whose filter and sort this class changes, so its filter
        /// is stored and restored around the folder pass.
        /// </summary>
        private FolderDataView m_folderDataView = FolderDataView.Instance();
        /// <summary>
        /// Set only when the user clicks cancel in the file-exists dialog; reset at the start of
        /// each CopySelectedFiles and checked after each pass.
        /// </summary>
        private bool m_bCancelledByUser = false;
        /// <summary>
        /// Created the first time auto-resync needs it and reused after that.
        /// </summary>
        private DataAccess m_dataAccess = null;

		public FileMoveCopy()
		{
		}

        public bool CancelledByUser
        {
            get { return m_bCancelledByUser; }
        }

		// load a move or copy to disk through this public method
		public void CopySelectedFiles(DataRowView[] dataRows, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation)
		{
			m_bCancelledByUser = false;
			// The empty source folder makes every file land directly in the destination, and
			// folder rows do nothing here because the folder branch needs a non-empty source
			// folder.
			FileDiskOperations(dataRows, "", strDestFolder, bFlatten, enumFileDataOperation);
			if (m_bCancelledByUser) return;

            // The folder pass refilters the shared view, so the caller's filter is saved first.
            m_folderDataView.StoreCurrFilter();
            FolderDiskOperations(dataRows, strDestFolder, bFlatten, enumFileDataOperation);
            m_folderDataView.RestoreFilter();
		}

		private void FolderDiskOperations(DataRowView[] dataRows, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation)
		{
            string strSrcFolder;
            DataRowView[] localDataRows;
			foreach(DataRowView dataRowView in dataRows)
			{
				// Only folder rows are expanded here; file rows were handled in the first pass.
				if(Convert.ToBoolean(dataRowView["is_a_folder"]) == true)
				{
					strSrcFolder = Convert.ToString(dataRowView["img_loc"]);
					
					// retrieve the folder list now.
					m_folderDataView.SetFolderFilter_Like(strSrcFolder);
                    // Sorting by full path puts a folder's row ahead of rows whose paths extend
                    // it.
                    m_folderDataView.SortBy("folder_fullpath");
                    // The rows are copied into an array sized to the filtered count because
                    // RestoreFilter below changes the view.
                    localDataRows = new DataRowView[m_folderDataView.m_folderDataView.Count];
                    int n = 0;
                    foreach (DataRowView dataRowViewTemp in m_folderDataView.m_folderDataView)
                    {
                        localDataRows[n++] = dataRowViewTemp;
                    }
					FileDiskOperations(localDataRows, strSrcFolder, strDestFolder, bFlatten, enumFileDataOperation);
					// Puts back the stored filter before the next folder sets its own.
					m_folderDataView.RestoreFilter();
					if (m_bCancelledByUser) break;
				}
			}
		}

		// copy the actual pictures then move the folders
		private void FileDiskOperations(DataRowView[] dataRowView, string strSrcFolder, string strDestFolder, bool bFlatten, FileDataOperation enumFileDataOperation)
		{
			FileUtilities fileUtilities = new FileUtilities();
			bool bFolder = false;
			string strPhotoFullPath;
			string strSrcParentFolder;
			string strDestFileName;
			string strDestFullPath;
			string strDestFolderName = "";
			enumOverrideChoice overrideChoice = enumOverrideChoice.ignore_ask;

            // Flatten mode sets automatically, which skips the existence check below, so clashing
            // files are overwritten without asking.
            if (bFlatten) overrideChoice = enumOverrideChoice.automatically;

            if (Globals.g_bAutoReSyncOnAnyMachine)
            {
                if (m_dataAccess == null) m_dataAccess = new DataAccess();

                // Under auto-resync the operation is recorded before any file is touched.
                m_dataAccess.WriteFileOperationMostRecent();
            }

			foreach(DataRowView dataRowViewTemp in dataRowView)
			{
                bFolder = Convert.ToBoolean(dataRowViewTemp["is_a_folder"]);
				strPhotoFullPath = Convert.ToString(dataRowViewTemp["img_loc"]);
					
				if(bFolder == false)
				{
					// pictures to do
					// delete the file only if there's an entire file specification
					// otherwise it could just be a path to be deleted.
					try
					{
						// Rows whose file is missing on disk are skipped without notice.
						if(FileUtilities.FileExists(strPhotoFullPath))
						{
							// Deletes go to the recycle bin; a failure is only written to the
							// console, and the loop moves on either way.
							if(enumFileDataOperation == FileDataOperation.DELETE_FILE)
							{
                                try {
                                    FileUtilities.DeleteToRecycleBin(strPhotoFullPath);
                                }
                                catch (System.Exception e)
                                {
                                    System.Console.Write(e.Message);
                                }

								continue;
							}

							strSrcParentFolder = FileUtilities.StripFilename(strPhotoFullPath);
							// strip filename
							strDestFileName = FileUtilities.StripPath(strPhotoFullPath);

							// create target folders if moving or copying in non-flat mode
							if(bFlatten == false && strSrcFolder != "")
							{
								// Strips the text GetParentFolder returns for the source folder
								// out of the file's parent path and puts the remainder under the
								// destination, mirroring the tree.
								strDestFolderName = strSrcParentFolder.Replace(FileUtilities.GetParentFolder(strSrcFolder), "");
								strDestFolderName = FileUtilities.EnsureBackslash(strDestFolder) + strDestFolderName;

								if(FileUtilities.FolderExists(strDestFolderName) == false)
								{
									FileUtilities.CreateFolder(strDestFolderName, false);
								}
								
								strDestFullPath = FileUtilities.EnsureBackslash(strDestFolderName) + strDestFileName;
							} else {
								// Flat mode and the first pass put every file straight into the
								// destination folder.
								strDestFullPath = FileUtilities.EnsureBackslash(strDestFolder) + strDestFileName;
							}


							// move or copy files from strPhotoFullPath to strDestFullPath
							bool fileExists = false;
                            if (overrideChoice != enumOverrideChoice.automatically) fileExists = FileUtilities.FileExists(strDestFullPath);

							if(fileExists == true)
							{
								ObjectExists objectExists = new ObjectExists("File Exists", "File Exists : " + strDestFullPath);
								// The choice stays in force for the rest of this call:
								// automatically stops all later checks, while override_clicked
								// still asks again at the next clash.
								objectExists.ShowDialog();
								overrideChoice = objectExists.Choice;
							}

                            if (fileExists == false || (overrideChoice == enumOverrideChoice.automatically || overrideChoice == enumOverrideChoice.override_clicked))
							{
								if(enumFileDataOperation == FileDataOperation.MOVE_FILES)
								{
									// File.Move throws when the target exists, so an existing
									// target is sent to the recycle bin first.
									if (FileUtilities.FileExists(strDestFullPath)) FileUtilities.DeleteToRecycleBin(strDestFullPath);
									File.Move(strPhotoFullPath, strDestFullPath);
								} else {
									File.Copy(strPhotoFullPath, strDestFullPath, true);
								}
								// Resets the attributes so flags such as read-only carried over
								// from the source are cleared.
								File.SetAttributes(strDestFullPath, FileAttributes.Archive | FileAttributes.Normal);
							} else 	if(overrideChoice == enumOverrideChoice.ignore_ask || overrideChoice == enumOverrideChoice.cancel_clicked)
							{
								// check for override upon copy of file these are the only applicable cmb_overrideOptions
								if(overrideChoice == enumOverrideChoice.cancel_clicked) m_bCancelledByUser = true;
								// Returning here ends this call; after a cancel the callers also
								// skip the folder pass and the remaining folders.
								return;
                            }
						}
					} 
					catch (Exception ex)
					{
						// A failing file is reported in a message box and the loop continues with
						// the next row.
						System.Console.WriteLine(ex.Message);
                        System.Windows.Forms.MessageBox.Show(ex.Message);
					}
						
						
				} else {
					// everything after this is a folder to be moved.

                    if (enumFileDataOperation != FileDataOperation.DELETE_FILE)
					{
						// Folder rows only create their mirrored destination folder in the folder
						// pass, and never for deletes.
						if(strSrcFolder.Length > 0)
						{
							strDestFolderName = strPhotoFullPath.Replace(FileUtilities.GetParentFolder(strSrcFolder), "");
							strDestFolderName = FileUtilities.EnsureBackslash(strDestFolder) + strDestFolderName;

							if(FileUtilities.FolderExists(strDestFolderName) == false)
							{
								FileUtilities.CreateFolder(strDestFolderName, false);
							}
						}
					}
				}
            }
		}

		/// <summary>
		/// Moves or copies the supported files at the top of the source into the destination, then
		/// flattens each subfolder's whole tree into one folder of the same name, so Src\A\B\x.jpg
		/// ends up as Dest\A\x.jpg.
		/// </summary>
		public void RecursiveMoveCopy(string strSrcDirectory, string strDestDirectory, FileDataOperation enumFileDataOperation)
		{
            try
            {
                // A missing source returns quietly; an access denial abandons the rest without
                // notice, while other exceptions, such as File.Move meeting an existing name,
                // reach the caller.
                if (!FileUtilities.FolderExists(strSrcDirectory)) return;

                DirectoryInfo dirInfo = new DirectoryInfo(strSrcDirectory);
                DirectoryInfo[] subDir = dirInfo.GetDirectories();
                FileInfo[] files = dirInfo.GetFiles();

                string path = "";

                foreach (FileInfo infoFile in files)
                {
                    // The lower-cased extension plus a space is searched for in the
                    // PrimarySupportedFileTypes string; files that don't match stay where they
                    // are.
                    if (FileUtilities.PrimarySupportedFileTypes().IndexOf(infoFile.Extension.ToLower() + " ") > -1)
                    {
                        if (FileUtilities.FileExists(infoFile.FullName))
                        {
                            path = FileUtilities.StripPath(infoFile.FullName);

                            if (enumFileDataOperation == FileDataOperation.MOVE_FILES)
                                File.Move(infoFile.FullName, FileUtilities.EnsureBackslash(strDestDirectory) + path);
                            else
                                File.Copy(infoFile.FullName, FileUtilities.EnsureBackslash(strDestDirectory) + path, true);
                        }
                    }
                }


                foreach (DirectoryInfo infoSubDir in subDir)
                {
                    string subDirPath = FileUtilities.StripPath(infoSubDir.FullName);
                    subDirPath = FileUtilities.EnsureBackslash(strDestDirectory) + subDirPath;
                    if (FileUtilities.FolderExists(subDirPath) == false)
                    {
                        FileUtilities.CreateFolder(subDirPath, false);
                    }
                    // Everything below this subfolder is copied into the single folder just
                    // created.
                    bool bAllCopied = RecursiveCopyToFlatFolder(infoSubDir.FullName, subDirPath);

                    if (enumFileDataOperation == FileDataOperation.MOVE_FILES && bAllCopied)
                    {
                        // In move mode the source subfolder is deleted only after all its contents
                        // were copied.
                        FileUtilities.DeleteToRecycleBin(infoSubDir.FullName);
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {

            }
		}

		// Returns false when a file was left behind: an unsupported type, a name already in the
		// destination, or an unreadable folder.
		public bool RecursiveCopyToFlatFolder(string strSrcDirectory, string strDestDirectory)
		{
            // Starts true; any skipped, clashing or unreadable item turns it false.
            bool bAllCopied = true;
            try
            {
                // A missing source folder has nothing to leave behind, so it counts as success.
                if(FileUtilities.FolderExists(strSrcDirectory) == false) return bAllCopied;

                DirectoryInfo dirInfo = new DirectoryInfo(strSrcDirectory);
                DirectoryInfo[] subDir = dirInfo.GetDirectories();
                FileInfo[] files = dirInfo.GetFiles();

                string path = "";

                // check for image files first
                foreach (FileInfo infoFile in files)
                {
                    if (FileUtilities.PrimarySupportedFileTypes().IndexOf(infoFile.Extension.ToLower() + " ") > -1)
                    {
                        if (FileUtilities.FileExists(infoFile.FullName))
                        {
                            path = FileUtilities.StripPath(infoFile.FullName);
                            // The clashing file is still overwritten, but the result is marked
                            // false because the earlier file of that name is replaced.
                            if (FileUtilities.FileExists(FileUtilities.EnsureBackslash(strDestDirectory) + path)) bAllCopied = false;
                            File.Copy(infoFile.FullName, FileUtilities.EnsureBackslash(strDestDirectory) + path, true);
                        }
                    }
                    else bAllCopied = false;
                }

                // now check any remaining sub dirs
                foreach (DirectoryInfo infoSubDir in subDir)
                {
                    // The &= operator does not short-circuit, so every subfolder is copied even
                    // after a false result, and all of them flatten into the same destination.
                    bAllCopied &= RecursiveCopyToFlatFolder(infoSubDir.FullName, strDestDirectory);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // An unreadable folder counts as incomplete, which keeps a move from deleting its
                // source.
                bAllCopied = false;
            }
            return bAllCopied;
		}
	}
}
