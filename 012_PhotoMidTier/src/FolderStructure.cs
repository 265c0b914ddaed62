using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Data;
using PhotoGlobals;
using PhotoHelpers;
using PhotoDataAccess;

namespace PhotoMidTier
{
	/// <summary>
	/// Summary description for FolderStructure.
	/// </summary>
	public class FolderStructure
	{
		///---------------------------[ Class-Level Variables ] -------------------------
		private ArrayList m_alStructure_NewFiles;
		/// <summary>
		/// Entries are PhotoInfo objects for files whose stored last-modified date no longer
		/// matches the file on disk; folders never go here.
		/// </summary>
		private ArrayList m_alStructure_UpdatedFiles;
	    
		/// <summary>
		/// Counters are public and reset only by BuildFromDisk, so GetFileCount called on its own
		/// adds to whatever totals are already there.
		/// </summary>
		public int m_iNewFileCnt = 0;
		public int m_iUpdatedFileCnt = 0;
		/// <summary>
		/// Counts files that have a database record but no row in the in-memory folder view; they
		/// are skipped rather than listed as updated.
		/// </summary>
		public int m_iResyncdElsewhereFileCnt = 0;

		private DataAccess m_dataAccess = new DataAccess();
		private ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();

		private FolderDataView m_folderDataView = FolderDataView.Instance();

		private Thumbs m_thumb = new Thumbs();



		public FolderStructure()
		{
			m_alStructure_NewFiles = new ArrayList();
			m_alStructure_UpdatedFiles = new ArrayList();
		}

		/// <summary>
		/// Clears the lists and all three counters first, so each scan reports only what this
		/// folder tree holds.
		/// </summary>
		public void BuildFromDisk(string sFolder)
		{
			m_alStructure_NewFiles.Clear();
			m_alStructure_UpdatedFiles.Clear();

			m_iNewFileCnt = 0;
			m_iUpdatedFileCnt = 0;
			m_iResyncdElsewhereFileCnt = 0;

			PopulateForFolder(sFolder);
		}

		/// <summary>
		/// Both queries are scoped to Globals.strTmpUIUserID, so the result depends on which user
		/// is current.
		/// </summary>
		public DataSet BuildFromDB(bool bRootFoldersOnly)
		{
			if (bRootFoldersOnly)
				return m_dataAccess.BuildRootOnlyDataSet(Globals.strTmpUIUserID);
			else
				return m_dataAccess.BuildCompleteDataSet(Globals.strTmpUIUserID);
		}


		public IEnumerator GetNewFilesEnumerator()
		{
			return m_alStructure_NewFiles.GetEnumerator();
		}

		public IEnumerator GetUpdatedFilesEnumerator()
		{
			return m_alStructure_UpdatedFiles.GetEnumerator();
		}

		/// <summary>
		/// Returns the live list rather than a copy, so changes by the caller show up in later
		/// enumerations.
		/// </summary>
		public ArrayList GetNewFilesArrayList()
		{
			return m_alStructure_NewFiles;
		}

		public ArrayList GetUpdatedFilesArrayList()
		{
			return m_alStructure_UpdatedFiles;
		}


		// The folders do not have trailing backslashes.  For example, the following are all illegal:  c:\ or 
		// c:\temp. Thus, append '\' to ensure this is in the format expected by 'Directory' class.
		//  It needs one form of the other at aleast, but not both
		private void PopulateForFolder(string strDirectory)
		{
			// Any exception, including access denied on one folder, is logged and ends the scan of
			// that folder only; the parent's loop goes on with its next sibling.
			try
			{
				// WARM FUZZY - RETURN IMMEDIATELY IF THIS IS IN A NOISE FOLDER
				if (FileUtilities.IsFolderNoise(strDirectory))
					return;

				PhotoInfo pi;
				DirectoryInfo dirRoot = new DirectoryInfo(FileUtilities.EnsureBackslash(strDirectory));
				DirectoryInfo[] subDirs = dirRoot.GetDirectories();
				FileInfo[] fileInfo = dirRoot.GetFiles();
				bool bNewFile = true;
				PhotoInfo piTmp = null;
				string strFullPath = String.Empty;

				// ***************************************** BEGIN: FILES *****************************************
				// For each file we have to determine if the file is new or already exists in the database
				// by date stamp check.  If already exists, re-sync
				foreach(FileInfo fileChild in fileInfo)
				{
					// Reset for every file, because a previous file may have set it false.
					bNewFile = true;  // We define new file in this situation as one that does not exist in the database.
					// it seems a bit backward if taken at face value.  It's a shortcut to utilize the same data structures
					// in multiple ways throughout the program (mostly to manage new and resynced files)

					// IF SUPPORTED FILE TYPE
					if (FileUtilities.PrimarySupportedFileTypes().IndexOf(fileChild.Extension.ToLower() + " ") > -1 &&
						!FileUtilities.IsFileNoise(fileChild) )
					{
						// Real Files - Get/Set Info
						strFullPath = FileUtilities.RemoveBackslash(fileChild.DirectoryName)
							+ @"\" + fileChild.Name;

						// Check if the record exists.
						piTmp = new PhotoInfo();
						piTmp.strFullPath = strFullPath;


						// If a record exists, we're ransferrring a document without new insert.  We
						// simply update
						if (m_dataAccess.ImgRecordExists(piTmp.strFullPath))
						{
							// A record in the database but not in memory means the file belongs to
							// a view that is not loaded, so it is counted separately and left
							// alone.
							if (!m_folderDataView.ImgRecordExists_InMem(piTmp.strFullPath))
							{
								m_iResyncdElsewhereFileCnt++;
								continue;
							}

							int iImg_id = Convert.ToInt32(m_dataAccess.RetrieveImgId(strFullPath));

							string lastModFromDB = ImageLog.RetrieveFileLastModifiedDate(iImg_id);
							string lastModifFromFile = FileUtilities.FileDate(strFullPath);
							// Make gen'l'ized mySQL format
							lastModifFromFile = HelpersGeneral.DotNetDateToMySQLDate(lastModifFromFile);
							// Both dates go through the same conversion so that a plain string
							// compare finds equal dates; if only one were converted they would
							// never match.
							lastModFromDB = HelpersGeneral.DotNetDateToMySQLDate(lastModFromDB);
							if (lastModFromDB == lastModifFromFile)
							{
								// The dates are unchanged, so the file is neither new nor updated
								// and goes in no list.
								continue;
							}

							// Store the file's new last-modified date
							ImageLog.GetAndUpdateFileLastModified("", iImg_id, lastModifFromFile);

							// No matter what... If the last-mod validation failed and it's not a video, the old thumb goes
							// out the door.
							if (!FileUtilities.IsVideoFile(strFullPath))
								m_dataAccess.DeleteThumbFromDB(iImg_id);

							// The database date and thumb are already changed at this point,
							// before the file is listed, so a rescan will not find it as changed
							// again.
							bNewFile = false;  
						} // Exist in db

						pi = new PhotoInfo();
						pi.strFullPath = FileUtilities.RemoveBackslash(fileChild.DirectoryName) + @"\" + fileChild.Name;
						pi.bIsAFolder = false;

						if (bNewFile)
						{
							m_iNewFileCnt++;
							m_alStructure_NewFiles.Add(pi);
							DBGLogging.Log("FolderStructure.PopulateForFolder found New file: [" + pi.strFullPath + @"]");
						}
						else
						{
							m_iUpdatedFileCnt++;
							m_alStructure_UpdatedFiles.Add(pi);
							DBGLogging.Log("FolderStructure.PopulateForFolder found Updated file: [" + pi.strFullPath + @"]");
						}

					}// IF Supported & NOT System File
				}
				// ***************************************** END: FILES *****************************************


				// ***************************************** BEGIN: FOLDERS *****************************************
				// Sub-Folders are considered new if the dir isn't in the database
				foreach(DirectoryInfo infoDir in subDirs)
				{
					// Lets the UI process messages between subfolders during a long recursive
					// scan.
					Application.DoEvents();	// At the very least, we should be aware of user wanting to quit

					string strThisChildDir = infoDir.FullName;

					#region Add part of tree if none already exists

					pi = new PhotoInfo();
					pi.strFullPath = infoDir.FullName;
					pi.bIsAFolder = true;

					// If this is a UNC remote, we need the network root form of the path
					if (m_configSettings.GetIntColumn(ConfigSettings_ServerSideShared.SETTINGS_ClientServerMode,
						ConfigSettings_ServerSideShared.DEF_ClientServerMode) != 0)
					{
						// In client-server mode the folder key is the network-root form of the
						// path, which has to match how AddRootFolder stored it, or FolderExists
						// would miss it.
						pi.strFullPath = FileUtilities.DriveLetterToNetworkRoot(pi.strFullPath, 
							m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_ServerAndShareName, 
							ConfigSettings_ServerSideShared.DEF_ServerAndShareName));
					}

					// Check if folder exists
					if (!m_dataAccess.FolderExists(pi.strFullPath))
					{
						// New folders are added to the same list as new files; bIsAFolder tells
						// them apart.
						if (!FileUtilities.IsFolderNoise(pi.strFullPath))
							m_alStructure_NewFiles.Add(pi);
					}

					#endregion


					// Recurse!
					if (FileUtilities.IsFolderNoise(strThisChildDir))
						continue;

					// Recursion uses the local path; the network-root form is used only for the
					// database lookup.
					PopulateForFolder(strThisChildDir);
				} // foreach(DirectoryInfo infoDir in subDirs)
				// ***************************************** END: FOLDERS *****************************************

			}
			catch(System.UnauthorizedAccessException UAEx)
			{
				DBGLogging.Log("Exception (UnauthorizedAccessException) caught in FolderStructure.PopulateForFolder()."
					+ " Current folder is: " + strDirectory + ".\r\nMessage: " + UAEx.Message);
			}
			catch (Exception Ex)
			{
				DBGLogging.Log("Exception caught in FolderStructure.PopulateForFolder()."
					+ " Current folder is: " + strDirectory + ".\r\nMessage: " + Ex.Message);
			}

		}





		// The folders do not have trailing backslashes.  For example, the following are all illegal:  c:\ or 
		// c:\temp. Thus, append '\' to ensure this is in the format expected by 'Directory' class.
		//  It needs one form of the other at aleast, but not both
		public void GetFileCount(string strDirectory)
		{
			// Does the same new and changed tests as PopulateForFolder but only counts, changing
			// nothing in the database and building no lists.
			try
			{
				// WARM FUZZY - RETURN IMMEDIATELY IF THIS IS IN A NOISE FOLDER
				if (FileUtilities.IsFolderNoise(strDirectory))
					return;


				PhotoInfo pi;

				DirectoryInfo dirRoot = new DirectoryInfo(FileUtilities.EnsureBackslash(strDirectory));

				DirectoryInfo[] subDirs = dirRoot.GetDirectories();

				FileInfo[] fileInfo = dirRoot.GetFiles();


				bool bNewFile = true;
				string strFullPath = String.Empty;

				// ***************************************** BEGIN: FILES *****************************************
				// For each file we have to determine if the file is new or already exists in the database
				// by date stamp check.
				foreach(FileInfo fileChild in fileInfo)
				{
					bNewFile = true;  // We define new file in this situation as one that does not exist in the database.
					// it seems a bit backward if taken at face value.  It's a shortcut to utilize the same data structures
					// in multiple ways throughout the program (mostly to manage new and resynced files)

					// IF SUPPORTED FILE TYPE
					if ( FileUtilities.PrimarySupportedFileTypes().IndexOf(fileChild.Extension.ToLower() + " ") > -1 &&
						!FileUtilities.IsFileNoise(fileChild) )
					{
						// Real Files - Get/Set Info
						strFullPath = FileUtilities.RemoveBackslash(fileChild.DirectoryName)
							+ @"\" + fileChild.Name;

						// Check if the record exists.
						if (m_dataAccess.ImgRecordExists(strFullPath))
						{
							int iImg_id = Convert.ToInt32(m_dataAccess.RetrieveImgId(strFullPath));

							string lastModFromDB = ImageLog.RetrieveFileLastModifiedDate(iImg_id);
							string lastModifFromFile = FileUtilities.FileDate(strFullPath);
							// Make gen'l'ized mySQL format
							lastModifFromFile = HelpersGeneral.DotNetDateToMySQLDate(lastModifFromFile);
							lastModFromDB = HelpersGeneral.DotNetDateToMySQLDate(lastModFromDB);
							if (lastModFromDB == lastModifFromFile)
							{
								continue;
							}

							// Unlike PopulateForFolder, this does not check the in-memory view, so
							// files counted as resynced elsewhere there are counted as updated
							// here.
							bNewFile = false;  
						} // Exist in db

						pi = new PhotoInfo();
						pi.strFullPath = FileUtilities.RemoveBackslash(fileChild.DirectoryName) + @"\" + fileChild.Name;
						pi.bIsAFolder = false;

						if (bNewFile)
						{
							m_iNewFileCnt++;
						}
						else
						{
							m_iUpdatedFileCnt++;
						}
					}// IF Supported & NOT System File
				}
				// ***************************************** END: FILES *****************************************

				// ***************************************** BEGIN: FOLDERS *****************************************
				foreach(DirectoryInfo infoDir in subDirs)
				{
					string strThisChildDir = infoDir.FullName;

					// Recurse!
					if (FileUtilities.IsFolderNoise(strThisChildDir))
						continue;

					// Subfolders are not counted themselves; only files inside them are.
					GetFileCount(strThisChildDir);
				} // foreach(DirectoryInfo infoDir in subDirs)
				// ***************************************** END: FOLDERS *****************************************

			}
			catch(System.UnauthorizedAccessException UAEx)
			{
				DBGLogging.Log("Exception (UnauthorizedAccessException) caught in FolderStructure.GetFileCount()."
					+ " Current folder is: " + strDirectory + ".\r\nMessage: " + UAEx.Message);
			}
			catch (Exception Ex)
			{
				DBGLogging.Log("Exception caught in FolderStructure.GetFileCount()."
					+ " Current folder is: " + strDirectory + ".\r\nMessage: " + Ex.Message);
			}

		}













		///----------------------------[ Data Adding Methods ]----------------------------
		public bool AddRootFolder(string strPath, string strState)
		{
			// If this is a network remote, we need the UNC root or we'll get an error that two folders
			// match (e.g. x:\my directory](// and //server/some_share/my directory)
			if (m_configSettings.GetIntColumn(ConfigSettings_ServerSideShared.SETTINGS_ClientServerMode,
				ConfigSettings_ServerSideShared.DEF_ClientServerMode) != 0)
			{
				// Converting to the network root prevents the same folder from being stored twice,
				// once by drive letter and once by share path.
				strPath = FileUtilities.DriveLetterToNetworkRoot(strPath, 
					m_configSettings.GetStrColumn(ConfigSettings_ServerSideShared.SETTINGS_ServerAndShareName, 
					ConfigSettings_ServerSideShared.DEF_ServerAndShareName));
			}

			return m_dataAccess.AddRootFolder(strPath, strState);
		}


		///---------------------------[ Data Retrieval Methods ]--------------------------
		public ArrayList GetRootFolders(string strState)
		{
			return m_dataAccess.GetRootFolders(strState);
		}

		public string GetParentFolder(string strFolder)
		{
			return m_dataAccess.GetParentFolder(strFolder);
		}

		/// <summary>
		/// An iIdx of -1 means there is no in-memory row, so the database is asked instead.
		/// </summary>
		public bool IsImgOffline(int iIdx, int iImgId)
		{
			// If iIdx is != -1, we're reading offline fron the InMem dataView and nicely
			// handling a situation in which we can't deactivate a row that's being edited
			// because it's also prompted to the user if they want to write to db before
			// page move or not
			if (iIdx != -1) 
			{
				string imgState;
				FolderDataView fdv = FolderDataView.Instance();
				// Reads the row in the in-memory view, which may hold an unsaved edit the database
				// does not have yet.
				DataRowView rowThisRow = fdv.m_folderDataView[iIdx];
				imgState = Convert.ToString(rowThisRow["img_state"]);
				return imgState.Equals(Globals.FOLDERS_STATE_ARCHIVED);
			}

			return m_dataAccess.IsImgOffline(iImgId);
		}

		/// <summary>
		/// Appends the text fields of piNew to every image in the list, writing each to the
		/// database and then to the in-memory view.
		/// </summary>
		public bool AppendData(ArrayList m_alImgIds, PhotoInfo piNew)
		{
			PhotoInfo piAltered = null;
			
			// Loop through and retrieve all the images 
			// make replacements
			// commit changes

			PhotoInfo pi = new PhotoInfo();

			bool retVal = true;

			FolderDataView fdv = FolderDataView.Instance();

			try
			{
				foreach(int iImgIdThisImg in m_alImgIds)
				{
					// The one PhotoInfo is reused for every id, so RetrieveImageData has to
					// overwrite every field each time.
					pi.iImgId = iImgIdThisImg;
					m_dataAccess.RetrieveImageData(pi);
					piAltered = CombinePhotoInfo(ref pi, ref piNew);

					m_dataAccess.UpdateImageData(piAltered, false, true, true);

					fdv.UpdateImageData_InMem(piAltered, true);
				}
			}
			catch (Exception exExcept)
			{
				// The first failure ends the loop; images already updated stay updated and false
				// is returned.
				string strMessage = exExcept.Message;
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// The result holds only the id and six text fields; any other field in piRtn keeps the
		/// PhotoInfo default.
		/// </summary>
		private PhotoInfo CombinePhotoInfo(ref PhotoInfo piBase, ref PhotoInfo piNew) 
		{
			PhotoInfo piRtn = new PhotoInfo();
			piRtn.iImgId = piBase.iImgId;

			string strSep = Globals.IPTC_Word_Sep;

			piRtn.strTitle = CombineStrings(piBase.strTitle, strSep, piNew.strTitle); 
			piRtn.strAuthor = CombineStrings(piBase.strAuthor, strSep, piNew.strAuthor); 
			piRtn.strSubject = CombineStrings(piBase.strSubject, strSep, piNew.strSubject); 

			// Title, author and subject use the IPTC word separator; the longer text fields use a
			// line break instead.
			strSep = "\r\n";						// Only used for append
			piRtn.strDescription = CombineStrings(piBase.strDescription, strSep, piNew.strDescription); 
			piRtn.strKeywords = CombineStrings(piBase.strKeywords, strSep, piNew.strKeywords); 
			piRtn.strNotes = CombineStrings(piBase.strNotes, strSep, piNew.strNotes); 

			return piRtn;
		}

		/// <summary>
		/// Joins with sep only when both sides have text, for example "a" and "b" give "a" + sep +
		/// "b", and "" and "b" give "b". Only left is checked for null.
		/// </summary>
		private string CombineStrings(string left, string sep, string right)
		{
			string strRtn = "";
			if (left == null)
				left = "";
			
			if (left.Equals("") && right.Equals(""))
				strRtn = "";
			else if (!left.Equals("") && !right.Equals(""))
				strRtn = left + sep + right;
			else if (left.Equals("") && !right.Equals(""))
				strRtn = right;
			else 
				strRtn = left;
			
			return strRtn;
		}



		///---------------------------[ Check for new files ] ------------------------------
		// To avoid prompting for a rebuild when the user knows already no changes occurred
		// and we could not detect it
		public bool AreThereNewFiles(string strFolder, bool bIncludeSubfolders)
		{
			// Returns true at the first supported, non-noise file that has no in-memory row. Only
			// the top folder is read; bIncludeSubfolders is not used.
			DBGLogging.Log("Start: AreThereFiles() for " + strFolder);

			bool rtnValue = false;

			// Directory.GetFiles() turns D: into D:, which is relative to current
			// folder, and is valid for later use by c-s system, which may or may not be wherere it 
			// is set from, but user will not see a drive change as a consequence of this.
			if (strFolder.Length == 2 && strFolder[1] == ':' )
				strFolder = FileUtilities.EnsureBackslash(strFolder);

			try
			{
				DBGLogging.Log("AreThereFiles(): Before Directory.GetFiles()");
				// A bare drive such as "D:" gets a backslash appended first, because "D:" alone
				// means the current folder on that drive, not its root.
				string[] strAry = Directory.GetFiles(strFolder);
				DBGLogging.Log("AreThereFiles(): After Directory.GetFiles()");

				foreach (string strFullFilePath in strAry)
				{
					// Check that the file extension is supported and that the file is _not_ noise
					if ( FileUtilities.PrimarySupportedFileTypes().IndexOf(FileUtilities.GetExtension(strFullFilePath).ToLower() + " ") > -1 &&
						!FileUtilities.IsFileNoise(new FileInfo(strFullFilePath)) && !FileUtilities.IsFolderNoise(strFullFilePath)
						)
					{
						if (!m_folderDataView.ImgRecordExists_InMem(strFullFilePath))
						{
							rtnValue = true;
							break;
						}
					} // if (.. file ext & noise)
				} // foreach (string strFullFilePath in strAry)

				DBGLogging.Log("AreThereFiles(): After foreach loop()");
			}
			catch (Exception ex)
			{
				// Any error ends the check and leaves false, as though nothing new was found.
				DBGLogging.Log("Error: AreThereNewFiles(): [" + ex.Message + "]");
			}

			DBGLogging.Log("End: AreThereFiles()");
			return rtnValue;
		}
	}
}
