/*
 * Keeps one in-memory table of images and folders loaded from the database, plus a DataView over
 * it whose RowFilter and Sort decide which rows are visible. Two filter strings are kept apart: a
 * folder filter set by navigation and a data filter built from searches, id lists or raw clauses.
 * Every change goes through SetFilter, which merges the two in BuildFilter and applies the result
 * with the current sort. Search input in a PhotoInfo is checked for operator misuse with dialogs,
 * turned into per-column like clauses by BuildDataFilterString and BuildDataQuery, and can be
 * ANDed with the previous data filter. The _InMem methods edit, look up, rename and remove rows
 * directly, so the table follows database changes without a reload. Init must run first, because
 * most members read m_fullDataSet or m_folderDataView.
 */
#region NAMESPACES
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Text;
using System.Globalization;
using PhotoHelpers;
using PhotoGlobals;
using PhotoDataAccess;
using com.rendaria.lorroria.dao;
#endregion NAMESPACES

namespace PhotoMidTier
{
    public class FolderDataView
    {
        #region MEMBER VARIABLES
        /// <summary>
        /// Four characters long. RemoveFolderFilter relies on that length to cut the joiner
        /// together with a clause, and BuildDataQuery uses it to turn ';' in search text into an
        /// OR.
        /// </summary>
        private const string FDV_OR = " OR ";
        /// <summary>
        /// Has a leading space and no trailing one. BuildDataQuery inserts it before the first
        /// space of a plain "column term" entry, giving "column AND term", and
        /// FieldStartsAndEndsCorrectly uses it to spot input that ends with AND.
        /// </summary>
        private const string FDV_AND = " AND";
        /// <summary>
        /// Labels whose text names custom columns for global searches: the trailing ':' is removed,
        /// the text is trimmed and spaces become "__". When null, custom columns are skipped.
        /// </summary>
        private List<Label> m_listCustomLabel = null;
        /// <summary>
        /// The order matters: BuildDataQuery pulls out every AND chunk first, then every OR chunk,
        /// then every NOT chunk.
        /// </summary>
        private string[] m_straOps = { "AND", "OR", "NOT" };
        /// <summary>
        /// The single shared instance, created on the first call to Instance().
        /// </summary>
        private static FolderDataView m_instance = null;
        /// <summary>
        /// The last search criteria, set by BuildDataFilter or SetViewsFilter and read while the
        /// filter string is built.
        /// </summary>
        private PhotoInfo m_filterPhotoInfo = new PhotoInfo();
        /// <summary>
        /// RowFilter text chosen by folder navigation; an empty string means no folder restriction.
        /// </summary>
        private string m_strFolderFilter = "";
        /// <summary>
        /// RowFilter text from searches, id lists or raw clauses; an empty string means no search
        /// restriction.
        /// </summary>
        private string m_strDataFilter = "";
        /// <summary>
        /// One saved slot per filter. StoreCurrFilter overwrites it, so store/restore pairs cannot
        /// be nested.
        /// </summary>
        private string m_strStoredFolderFilter = "";
        private string m_strStoredDataFilter = "";
        /// <summary>
        /// Used to look up folder ids, parent ids and image data in the database.
        /// </summary>
        private DataAccess m_dataAccess = new DataAccess();

        /// <summary>
        /// The filtered, sorted view over the "images" table. It stays null until Init succeeds,
        /// and until then several methods do nothing or throw.
        /// </summary>
        public DataView m_folderDataView = null;
        /// <summary>
        /// Holds the "images" table that every _InMem method reads and edits directly.
        /// </summary>
        public DataSet m_fullDataSet = null;
        /// <summary>
        /// A separately filtered set; SetAgencyImagesFilter turns its img_id values into the data
        /// filter.
        /// </summary>
        public AgencyImagesDataView m_aii = new AgencyImagesDataView();
        /// <summary>
        /// SortBy rewrites this sort expression and SetSort applies it to the view.
        /// </summary>
        private string m_strSort = "img_loc";        

        /// <summary>
        /// Both options are set by BuildDataFilter and read only inside BuildDataQuery.
        /// </summary>
        private bool m_bCaseSensitive = false;
        private bool m_bWholeWordsOnly = false;
        #endregion MEMBER VARIABLES
        #region Singleton stuff
        //currently these are the only members that use the Singleton concept
        private FolderDataView()
        {
        }
        /// <summary>
        /// The instance is created on the first call and returned unchanged afterwards, so every
        /// caller shares the same filters and table.
        /// </summary>
        public static FolderDataView Instance()
        {
            if(m_instance == null)
                m_instance = new FolderDataView();

            return m_instance;
        }
        #endregion Singleton stuff
        #region INITIALIZATION
        //Called upon init form load for start up, and also after all DB modifications to make the server is in current state.
        public void Init(bool bRootFoldersOnly)
        {
            // Failures are shown in a message box and are not rethrown to the caller.
            try
            {                
                FolderStructure fs = new FolderStructure();
                // Rebuilding replaces the whole table, so rows added or edited through the _InMem
                // methods are replaced by what the database returns.
                m_fullDataSet = fs.BuildFromDB(bRootFoldersOnly);
                // A new DataView starts with no RowFilter. The stored filter strings are not
                // applied until SetFilter or RefreshExistingFilters runs.
                m_folderDataView = new DataView(m_fullDataSet.Tables["images"]);

                // The sort is applied only when rows exist. An empty view gets no sort until a
                // later SetFilter or SortBy.
                if (m_folderDataView.Count > 0)
                    SetSort();

                // The agency image set is reloaded as part of the same initialisation.
                m_aii.Init();
            }
            catch(Exception inner)
            {

                MessageBox.Show("Error in FolderDataView.Init().  Error Msg: " + inner.Message);
            }
        }
        #endregion INITIALIZATION
        #region STORING AND RESTORING FILTERS
        /// <summary>
        /// Copies both filter strings into the single saved slot. Pair it with RestoreFilter around
        /// a temporary filter change, as the flattening helpers do.
        /// </summary>
        public void StoreCurrFilter()
        {
            m_strStoredFolderFilter = m_strFolderFilter;
            m_strStoredDataFilter = m_strDataFilter;
        }

        public string GetCurrFolderFilter()
        {
            return m_strFolderFilter;
        }

        public string GetCurrDataFilter()
        {
            return m_strDataFilter;
        }

        /// <summary>
        /// Puts the saved filters back and applies them to the view at once.
        /// </summary>
        public void RestoreFilter()
        {
            m_strFolderFilter = m_strStoredFolderFilter;
            m_strDataFilter = m_strStoredDataFilter;
            RefreshExistingFilters();
        }

        /// <summary>
        /// These setters replace one or both strings without any checking and apply them
        /// immediately. An invalid expression is only logged, by SetFilter.
        /// </summary>
        public void RestoreDataFilter(string strDataFilter)
        {
            m_strDataFilter = strDataFilter;
            RefreshExistingFilters();
        }

        public void RestoreFolderFilter(string strFolderFilter)
        {
            m_strFolderFilter = strFolderFilter;
            RefreshExistingFilters();
        }

        public void RestoreFolderAndDataFilter(string strFolderFilter, string strDataFilter)
        {
            m_strFolderFilter = strFolderFilter;
            m_strDataFilter = strDataFilter;
            RefreshExistingFilters();
        }
        #endregion STORING AND RESTORING FILTERS

        #region SORT
        /// <summary>
        /// The user's sort direction is placed before each comma, or appended to a single column.
        /// With direction DESC, "title" becomes "title DESC" and "title,img_loc" becomes "title
        /// DESC,img_loc"; the last column of a list gets no direction word.
        /// </summary>
        public void SortBy(string strSortBy)
        {
            if (strSortBy.Contains(","))
                m_strSort = strSortBy.Replace(",", " " + PhotoGlobals.SettingsCurrentUser.ThumbsSortOrder + ",");
            else
                m_strSort = strSortBy + " " + PhotoGlobals.SettingsCurrentUser.ThumbsSortOrder;
            
            SetSort();
        }

        /// <summary>
        /// Setting Sort to a column the table lacks throws. The exception is logged and not
        /// rethrown.
        /// </summary>
        private void SetSort()
        {
            try
            {
                if(m_folderDataView != null)
                    m_folderDataView.Sort = m_strSort;
            }
            catch (Exception dboo)
            {
                PhotoGlobals.DBGLogging.Log("Exception caught in FolderDataView.SortBy().  Likely caused when switching databases with custom fields (default sort column likely doesn't exist in the switched-to database).  Msg:" + dboo.Message);
            }
        }
        #endregion SORT

        #region COUNTING
        /// <summary>
        /// Counts the non-folder rows that the current filtered view shows, checking each row in
        /// turn. Returns 0 before Init.
        /// </summary>
        public int GetImageCount()
        {
	        if(m_folderDataView == null)
                return 0;

            int iCount = 0;

            foreach (System.Data.DataRowView row in m_folderDataView)
            {
                if (!Convert.ToBoolean(row["is_a_folder"]))
                    iCount++;
            }

            return iCount;
        }

        /// <summary>
        /// Counts images that match the current data filter in any folder. With folder filter
        /// "is_a_folder = 0" and data filter D, BuildFilter gives "((is_a_folder = 0) and
        /// is_a_folder = 1) or ((D) and (is_a_folder = 0))". The first half can never hold, so the
        /// count is D among non-folder rows. With no data filter it counts every image.
        /// </summary>
        public int GetTotalImgCount()
        {
            // The folder filter is swapped only while BuildFilter runs and is put back before
            // returning. SetFilter is not called, so the live view is untouched.
            string strFolderFilter = m_strFolderFilter;
            
            //set a filter to show image files only.
            m_strFolderFilter = "is_a_folder = 0";

            // A separate view is used so that counting does not disturb the filter or sort of
            // m_folderDataView. CurrentRows leaves out rows marked as deleted.
            DataView dv = new DataView(m_fullDataSet.Tables["images"], null, null, DataViewRowState.CurrentRows);
            dv.RowFilter = BuildFilter();

            m_strFolderFilter = strFolderFilter;

            return dv.Count;
        }

        /// <summary>
        /// Uses the same swap-and-restore counting as GetTotalImgCount, narrowed to files whose
        /// img_loc starts with the folder path plus a backslash, at any depth. An empty folder
        /// argument counts every image that matches the data filter.
        /// </summary>
        public int GetSubFolderCount(string strFolder)
        {
            string strFolderFilter = m_strFolderFilter;

            //set a filter to show image files only.
            if (strFolder == "")
            {
                m_strFolderFilter = "is_a_folder = 0";
            }
            else
            {
                // The trailing backslash stops "C:\A" from matching "C:\AB\...". EscapeRowFilter
                // wraps '[' and ']' in brackets so they are taken literally inside the like
                // pattern.
                m_strFolderFilter = "img_loc like '" + EscapeRowFilter(HelpersSql.FieldCheck(FileUtilities.EnsureBackslash(strFolder))) + "%'";
                m_strFolderFilter += " and is_a_folder = 0";
            }

            DataView dv = new DataView(m_fullDataSet.Tables["images"], null, null, DataViewRowState.CurrentRows);
            dv.RowFilter = BuildFilter();

            m_strFolderFilter = strFolderFilter;

            return dv.Count;
        }
        #endregion COUNTING

        #region FILTERING
        /// <summary>
        /// Only the folder filter is cleared. The data filter stays, and BuildFilter then returns
        /// it on its own.
        /// </summary>
        public void ClearFolderFilter()
        {
            m_strFolderFilter = "";
            SetFilter();
        }

        //this was the way the old DBG did it
        public void BuildFolderFilter(string strFolder, bool bInclSelfAndDirectSubs, bool bInclSelfAndAllSubs)
        {
            // Without bInclSelfAndAllSubs, the filter shows the folder's child folder rows. Among
            // rows with this folder_id it also shows either the row whose img_loc is the folder
            // path ("=") or every other row ("<>"). With bInclSelfAndAllSubs, it shows every
            // folder row at or below the path. In both cases the folder filter is replaced, not
            // extended.
            string strInclSelf = "";
            if (bInclSelfAndDirectSubs)
                strInclSelf = "=";
            else
                strInclSelf = "<>";

            // The database id is needed because the non-recursive case matches on parent_folder_id
            // and folder_id instead of on paths.
            int iFolderId = m_dataAccess.RetrieveFolderId(strFolder);

            if (!bInclSelfAndAllSubs)
            {
                m_strFolderFilter = "(parent_folder_id = " + iFolderId + " AND is_a_folder = 1) OR " +
                                               "(folder_id = " + iFolderId + " AND img_loc " + strInclSelf + " '" +
                                               PhotoHelpers.HelpersSql.FieldCheck(strFolder) + "')";
            }
            else
            {
                // The second like term adds a backslash, so sibling folders that share a name
                // prefix are not included.
                m_strFolderFilter = "((folder_fullpath = '" + PhotoHelpers.HelpersSql.FieldCheck(strFolder) + "'" +
                                             " OR folder_fullpath like '" + PhotoHelpers.HelpersSql.FieldCheck(FileUtilities.EnsureBackslash(strFolder)) + "%')" +
                                             " AND is_a_folder = 1)";
            }

            SetFilter();
        }

        /// <summary>
        /// A value of -1 marks an unset bound. Two bounds give an inclusive range: width 800 and
        /// 1200 give "width &gt;= 800 and width &lt;= 1200". A single bound gives an equality, so
        /// low 800 alone gives "width = 800". Existing text is joined with strAndOr first. If both
        /// bounds are -1, nothing is added. A bound below -1 counts as absent when the other bound
        /// is -1.
        /// </summary>
        public static void SetNumRange(ref string strFilter, string strAndOr, string strColName, double lowVal, double highVal)
        {
            if (lowVal != -1 && highVal != -1)
            {
                //low+high value both provided
                if (strFilter != "")
                    strFilter = strFilter + strAndOr;
                // InvariantCulture writes 2.8 with a '.' even under cultures that use a decimal
                // comma, which the RowFilter expression parser would not read as a number.
                strFilter = strFilter + strColName + " >= " + lowVal.ToString(CultureInfo.InvariantCulture) + " and " + strColName + " <= " + highVal.ToString(CultureInfo.InvariantCulture);
            }
            else if (lowVal > -1 && highVal == -1)
            {
                //low value provided only.
                if (strFilter != "")
                    strFilter = strFilter + strAndOr;
                strFilter = strFilter + strColName + " = " + lowVal.ToString(CultureInfo.InvariantCulture);
            }
            else if (lowVal == -1 && highVal > -1)
            {
                //high value provided only.
                if (strFilter != "")
                    strFilter = strFilter + strAndOr;
                strFilter = strFilter + strColName + " = " + highVal.ToString(CultureInfo.InvariantCulture);

            }
        }

        /// <summary>
        /// Matches the folder itself by exact path, and every row whose folder_fullpath lies below
        /// it. Folder rows are not excluded.
        /// </summary>
        public void SetFolderFilter_Like(string strFolder)
        {
            m_strFolderFilter = "folder_fullpath = '" + PhotoHelpers.HelpersSql.FieldCheck(strFolder) + "'" +
                                         " OR folder_fullpath like '" + EscapeRowFilter(HelpersSql.FieldCheck(FileUtilities.EnsureBackslash(strFolder))) + "%'";

            SetFilter();
        }

        /// <summary>
        /// Each clause is written with a leading space and joined by FDV_OR. Adding A and then B
        /// gives " folder_fullpath = 'A' OR  folder_fullpath = 'B'", and RemoveFolderFilter depends
        /// on this exact shape.
        /// </summary>
        public void AppendFolderFilter(string strFolder)
        {
            string and_or = "";
            if (m_strFolderFilter.Length != 0)
                and_or = FDV_OR;

            m_strFolderFilter += and_or + " folder_fullpath = '" + PhotoHelpers.HelpersSql.FieldCheck(strFolder) + "'";

            SetFilter();
        }

        /// <summary>
        /// Selects folder rows that have no parent, which are the top-level folders.
        /// </summary>
        public void ShowRootFoldersOnly()
        {
            m_strFolderFilter = "parent_folder_id IS NULL AND is_a_folder = 1";
            SetFilter();
        }

        public void RemoveFolderFilter(string strFolder)
        {
            // The clause is matched as AppendFolderFilter wrote it.
            strFolder = " folder_fullpath = '" + PhotoHelpers.HelpersSql.FieldCheck(strFolder) + "'";
            // Only the first occurrence is found, so a folder appended twice needs two calls to
            // remove both copies.
            int index = m_strFolderFilter.IndexOf(strFolder);
            if (index == -1)
                return;

            if (index != 0)
            {
                // When the clause is not the first one, the four characters of " OR " in front of
                // it are removed too. Removing B from the example in AppendFolderFilter leaves "
                // folder_fullpath = 'A'".
                m_strFolderFilter = m_strFolderFilter.Remove(index - FDV_OR.Length, FDV_OR.Length + strFolder.Length);
            }
            else
            {//beginning of string, with the OR that joins the next folder.
                // When the clause is first, the " OR " after it is removed with it, so removing A
                // leaves " folder_fullpath = 'B'". Math.Min keeps the count within range when it
                // is the only clause.
                m_strFolderFilter = m_strFolderFilter.Remove(index, Math.Min(strFolder.Length + FDV_OR.Length, m_strFolderFilter.Length));
            }

            SetFilter();
        }

        /// <summary>
        /// Flattened mode shows files only, from this folder and every folder below it, matched by
        /// a prefix on img_loc.
        /// </summary>
        public void SetFlattenedFilter(string strFolder)
        {
                        //RETURN ONLY THE DATA ATTACHED TO PASSED IN FOLDER IF FLATTEN IS ON.
            if (strFolder == "")
            {
                // ClearFolderFilter applies the data filter alone once. The folder filter is then
                // replaced and applied again by SetFilter below.
                ClearFolderFilter();
                m_strFolderFilter = "is_a_folder = 0";
            }
            else
            {
                m_strFolderFilter = "img_loc like '" + HelpersSql.FieldCheck(FileUtilities.EnsureBackslash(strFolder)) + "%'";
                m_strFolderFilter += " and is_a_folder = 0";
            }
            SetFilter();
        }

        /// <summary>
        /// Drops only the search part; the folder navigation filter stays.
        /// </summary>
        public void ClearDataFilter()
        {
            m_strDataFilter = "";
            SetFilter();
        }

        /// <summary>
        /// Stores the criteria and options in fields, then builds the data filter. Returns false
        /// when the user cancels one of the warning dialogs; the data filter and the view are then
        /// left unchanged. The case and whole-word options only affect clauses built through
        /// BuildDataQuery.
        /// </summary>
        public bool BuildDataFilter(PhotoInfo photoInfo, bool bSearchWithinCurrResults, bool bCaseSensitive, bool bWholeWordsOnly, List<Label> listCustomLabel)
        {
            m_filterPhotoInfo = photoInfo;
            m_bCaseSensitive = bCaseSensitive;
            m_bWholeWordsOnly = bWholeWordsOnly;
            m_listCustomLabel = listCustomLabel;

            ParseEntryFields();

            if (BuildDataFilterString(bSearchWithinCurrResults))
            {
                SetFilter();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each element must be a boxed int, or the foreach cast throws. The list [3, 7, 9] gives
        /// "img_id in (3,7,9)". An empty list gives "img_id = -999" instead of an empty string,
        /// because an empty data filter would remove the search restriction and show everything the
        /// folder filter allows.
        /// </summary>
        public void SetDataFilter(ArrayList alPhotoIds)
        {
            String strRowFilter;
            int iCount = alPhotoIds.Count;
            if (iCount < 1)
            {
                strRowFilter = "img_id = -999";
                m_strDataFilter = strRowFilter;
                SetFilter();
            }
            else
            {
                strRowFilter = "img_id in (";
                int iCountTest = 0;
                foreach(int iImgId in alPhotoIds)
                {
                    String strImgDbId = Convert.ToString(iImgId);                    
                    strRowFilter += strImgDbId;
                    // The pre-increment compares the number of ids written so far with the total,
                    // so every id except the last is followed by a comma.
                    if(++iCountTest < iCount)
                        strRowFilter += ",";
                }
                strRowFilter += ")";

                m_strDataFilter = strRowFilter;
                SetFilter();
            }            
        }

        /// <summary>
        /// The clause is wrapped in parentheses so it groups correctly when BuildFilter combines it
        /// with the folder filter. It is not checked or altered.
        /// </summary>
        public void SetDataFilter_Raw(string strWhereClause)
        {
            m_strDataFilter = "("+strWhereClause+")";
            SetFilter();
        }

        public void AppendDataFilter(string strFolder)
        {
        }

        /// <summary>
        /// When the option is off, the new filter replaces the data filter. When it is on, an empty
        /// new filter leaves the data filter as it is, an empty data filter takes the new one, and
        /// otherwise both are ANDed as "(A) and (B)", which narrows the earlier results.
        /// </summary>
        private void SetSearchWithinCurrResults(bool bSearchWithinCurrResults, string strFilter)
        {
            if (bSearchWithinCurrResults)
            {
                if (strFilter == "")
                {
                    // Assigning to the parameter has no effect outside this method, so the data
                    // filter simply stays unchanged.
                    strFilter = m_strDataFilter;
                }
                else
                {
                    if (m_strDataFilter == "")
                    {
                        m_strDataFilter = strFilter;
                    }
                    else
                    {
                        //both filters have values, so we'll 'AND' them together
                        m_strDataFilter = "(" + m_strDataFilter + ") and (" + strFilter + ")";
                    }
                }
            }
            else
            {
                m_strDataFilter = strFilter;
            }
        }

        /// <summary>
        /// Combines optional conditions with AND: a view-count comparison using the given operator
        /// text, a substring match on file paths (files only), and two raw SQL fragments, each in
        /// parentheses. With iViewCnt 5 and "&gt;", the first part is "(view_cnt &gt; 5)". An
        /// iViewCnt of -1 or lower skips that part.
        /// </summary>
        public void SetViewsFilter(PhotoInfo photoInfo, bool bSearchWithinCurrResults, string strGreaterOrLessThan, string strMoreWhereSql, string strNoDataSearchSQL)
        {
            m_filterPhotoInfo = photoInfo;
            string strFilter = string.Empty;

            if (m_filterPhotoInfo.iViewCnt > -1)
            {
                strFilter = "(view_cnt " + strGreaterOrLessThan + " " + photoInfo.iViewCnt + ")";
            }

            if (m_filterPhotoInfo.strFullPath.Length > 0)
            {
                if (strFilter.Length > 0)
                    strFilter += " AND ";

                strFilter = strFilter + "(img_loc like '%" + HelpersSql.FieldCheck(m_filterPhotoInfo.strFullPath) + "%' AND is_a_folder = 0)";
            }

            if (strMoreWhereSql.Length > 0)
            {
                if (strFilter.Length > 0)
                    strFilter += " AND ";

                strFilter = strFilter + "(" + strMoreWhereSql + ")";
            }

            if (strNoDataSearchSQL.Length > 0)
            {
                if (strFilter.Length > 0)
                    strFilter += " AND ";

                strFilter = strFilter + "(" + strNoDataSearchSQL + ")";
            }

            // The search-within-results rule decides how the result joins the existing data filter
            // before it is applied.
            SetSearchWithinCurrResults(bSearchWithinCurrResults, strFilter);
            SetFilter();
        }

        /// <summary>
        /// The agency image set is filtered first, and its img_id values become an id list in the
        /// data filter, as in SetDataFilter. An empty result gives "img_id = -999", so the data
        /// filter does not become empty.
        /// </summary>
        public void SetAgencyImagesFilter(AgencyImagesInfo infoAgencyImages, bool bSearchWithinCurrResults)
        {
            m_aii.SetDataFilter(infoAgencyImages, bSearchWithinCurrResults);
            String strRowFilter;
            int iCount = m_aii.m_AgencyImagesDataView.Count;
            if (iCount < 1)
            {
                strRowFilter = "img_id = -999";
                m_strDataFilter = strRowFilter;
                SetFilter();
            }
            else
            {
                strRowFilter = "img_id in (";
                
                //EliminateDuplicates
                String strLastImgDbId = "";
                int iCountTest = 0;
                foreach (System.Data.DataRowView rowDataView in m_aii.m_AgencyImagesDataView)
                {
                    String strImgDbId = Convert.ToString(rowDataView["img_id"]);
                    
                    // An id is dropped only when it equals the id just before it. Ids 5, 5, 8 give
                    // "img_id in (5,8)"; repeats that are not adjacent stay in the list.
                    if (strImgDbId != strLastImgDbId)
                    {
                        // The post-increment puts a comma before every id after the first.
                        if (iCountTest++ > 0)
                            strRowFilter += ",";
                        strRowFilter += strImgDbId;

                        strLastImgDbId = strImgDbId;
                    }
                }
                strRowFilter += ")";

                m_strDataFilter = strRowFilter;
                SetFilter();
            }
        }

        public void RefreshExistingFilters()
        {
            SetFilter();

        }

        /// <summary>
        /// Appends "is_a_folder = 1" to the data filter with AND, unless that text already appears
        /// anywhere in it. Repeated calls therefore add it only once.
        /// </summary>
        public void FoldersOnly()
        {
            string strIsFolder = "is_a_folder = 1";
            string and = "";
            if (m_strDataFilter.Contains(strIsFolder))
                return;

            if (m_strDataFilter.Length != 0)
            {
                and = " AND ";
            }

            m_strDataFilter += and + strIsFolder;
            SetFilter();
        }
        #endregion FILTERING

        #region PRIVATE METHODS
        /// <summary>
        /// Returns true without examining anything.
        /// </summary>
        private bool ParseEntryFields()
        {
             return true;
        }

        /// <summary>
        /// Works in two modes. With a global filter string, the same text is searched in every
        /// metadata column and in the custom label columns, joined with OR. Otherwise each filled
        /// field is searched in its own column, and the columns are joined by AND or OR according
        /// to SettingsNonPersistent.AndVsOrFilter, with numeric and EXIF conditions added. Rating,
        /// orientation and file-type parts are added in both modes. Returns false when a check
        /// dialog is cancelled; otherwise the result goes through SetSearchWithinCurrResults.
        /// </summary>
        private bool BuildDataFilterString(bool bSearchWithinCurrResults)
        {
            string strAllFields = "";
            PhotoInfo curr = m_filterPhotoInfo;
            ArrayList alFields = new ArrayList();

            //Set default behavior for the Global Filter                        
            string strAndOr;
            // This joiner goes between the rating, orientation and per-field EXIF parts.
            // BuildDataQuery reads the same setting to join columns.
            if (SettingsNonPersistent.AndVsOrFilter)
                strAndOr = " and ";
            else
                strAndOr = " or ";

            // FieldCheck is applied once, before the operator test, so every clause built below
            // reuses the same text.
            string strGlobalString = HelpersSql.FieldCheck(curr.strGlobalFilter);

            if ((strGlobalString != "") && (strGlobalString != null))
            {
                //if the global string contains and/or then we can't use the same 
                //data query builder technique as we use in global search
                if (strGlobalString.Contains("AND") || strGlobalString.Contains("OR") || strGlobalString.Contains("NOT") ||
                    strGlobalString.Contains("EMPTY") || strGlobalString.Contains("NULL"))
                {

                    // Uppercase operators in the global text mean each column must be split into
                    // chunks by BuildDataQuery, so every column gets an entry such as "title Paris
                    // AND Rome". Each check shows a dialog when it finds problems: Cancel aborts
                    // the whole build with false, and OK continues.
                    if (!SpecialOperatorCheck(ref curr, true))
                        return false;

                    if (!ValidityCheck(ref curr, true))
                        return false;


                    alFields.Add("title " + strGlobalString);
                    alFields.Add("author " + strGlobalString);
                    alFields.Add("subject " + strGlobalString);
                    alFields.Add("keywords " + strGlobalString);
                    alFields.Add("notes " + strGlobalString);
                    alFields.Add("description " + strGlobalString);

                    alFields.Add("Headline " + strGlobalString);
                    alFields.Add("IPTCSubjectCode " + strGlobalString);
                    alFields.Add("DescriptionWriter " + strGlobalString);
                    alFields.Add("DateCreated " + strGlobalString);
                    alFields.Add("IPTCScene " + strGlobalString);
                    alFields.Add("ImgLocation " + strGlobalString);
                    alFields.Add("ImgCity " + strGlobalString);
                    alFields.Add("ImgStateProvince " + strGlobalString);
                    alFields.Add("ImgCountry " + strGlobalString);
                    alFields.Add("ImgISOCountryCode " + strGlobalString);
                    alFields.Add("CreatorsJobTitle " + strGlobalString);
                    alFields.Add("CreatorsAddress " + strGlobalString);
                    alFields.Add("CreatorsCity " + strGlobalString);
                    alFields.Add("CreatorsStateProvince " + strGlobalString);
                    alFields.Add("CreatorsPostalCode " + strGlobalString);
                    alFields.Add("CreatorsCountry " + strGlobalString);
                    alFields.Add("CreatorsPhones " + strGlobalString);
                    alFields.Add("CreatorsEmails " + strGlobalString);
                    alFields.Add("CreatorsWebsites " + strGlobalString);
                    alFields.Add("JobIdentifier " + strGlobalString);
                    alFields.Add("Instructions " + strGlobalString);
                    alFields.Add("Provider " + strGlobalString);
                    alFields.Add("Source " + strGlobalString);
                    alFields.Add("Copyrightnotice " + strGlobalString);
                    alFields.Add("RightsUsageTerms " + strGlobalString);
                    alFields.Add("Category " + strGlobalString);
                    alFields.Add("CategoriesSupp " + strGlobalString);

                    //custom fields
                    if (PhotoGlobals.Globals.g_bCustomFieldsInUse && m_listCustomLabel != null)
                    {
                        // A label such as "Shoot Date:" becomes the column name Shoot__Date: the
                        // trailing colon is removed, the text is trimmed and inner spaces become
                        // double underscores.
                        for (int i = 0; i < m_listCustomLabel.Count; i++)
                            alFields.Add(m_listCustomLabel[i].Text.TrimEnd(':').Trim().Replace(" ", "__") + " " + strGlobalString);
                    }

                    // BuildDataQuery joins groups for different columns using the global
                    // AndVsOrFilter setting. Forcing it to false makes a global search match when
                    // any single column matches; the user's setting is put back afterwards.
                    bool bSaveAndVsOr = SettingsNonPersistent.AndVsOrFilter;
                    SettingsNonPersistent.AndVsOrFilter = false;

                    if (alFields.Count > 0)
                        strAllFields += BuildDataQuery(alFields);

                    strAllFields = SetRatingsFilterPortion(strAllFields, curr, strAndOr);
                    strAllFields = SetOrientationFilterPortion(strAllFields, curr, strAndOr);
                    strAllFields = SetFileTypeFilterPortion(strAllFields, curr);

                    SettingsNonPersistent.AndVsOrFilter = bSaveAndVsOr;
                }
                else
                {
                    if (!SpecialOperatorCheck(ref curr, true))
                        return false;

                    if (!ValidityCheck(ref curr, true))
                        return false;

                    // Without operators, a plain substring like is written for every column,
                    // joined with OR, without going through BuildDataQuery. The whole-word option
                    // is not applied and the case option is not set on this path.
                    strAllFields += "title like '%" + strGlobalString + "%'";
                    strAllFields += " or author like '%" + strGlobalString + "%'";
                    strAllFields += " or subject like '%" + strGlobalString + "%'";
                    strAllFields += " or keywords like '%" + strGlobalString + "%'";
                    strAllFields += " or notes like '%" + strGlobalString + "%'";
                    strAllFields += " or description like '%" + strGlobalString + "%'";

                    strAllFields += " or Headline like '%" + strGlobalString + "%'";
                    strAllFields += " or IPTCSubjectCode like '%" + strGlobalString + "%'";
                    strAllFields += " or DescriptionWriter like '%" + strGlobalString + "%'";
                    strAllFields += " or DateCreated like '%" + strGlobalString + "%'";
                    strAllFields += " or IPTCScene like '%" + strGlobalString + "%'";
                    strAllFields += " or ImgLocation like '%" + strGlobalString + "%'";
                    strAllFields += " or ImgCity like '%" + strGlobalString + "%'";
                    strAllFields += " or ImgStateProvince like '%" + strGlobalString + "%'";
                    strAllFields += " or ImgCountry like '%" + strGlobalString + "%'";
                    strAllFields += " or ImgISOCountryCode like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsJobTitle like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsAddress like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsCity like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsStateProvince like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsPostalCode like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsCountry like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsPhones like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsEmails like '%" + strGlobalString + "%'";
                    strAllFields += " or CreatorsWebsites like '%" + strGlobalString + "%'";
                    strAllFields += " or JobIdentifier like '%" + strGlobalString + "%'";
                    strAllFields += " or Instructions like '%" + strGlobalString + "%'";
                    strAllFields += " or Provider like '%" + strGlobalString + "%'";
                    strAllFields += " or Source like '%" + strGlobalString + "%'";
                    strAllFields += " or Copyrightnotice like '%" + strGlobalString + "%'";
                    strAllFields += " or RightsUsageTerms like '%" + strGlobalString + "%'";
                    strAllFields += " or Category like '%" + strGlobalString + "%'";
                    strAllFields += " or CategoriesSupp like '%" + strGlobalString + "%'";

                    //custom fields
                    if (PhotoGlobals.Globals.g_bCustomFieldsInUse && m_listCustomLabel != null)
                    {
                        for (int i = 0; i < m_listCustomLabel.Count; i++)
                        {
                            strAllFields += " or " + m_listCustomLabel[i].Text.TrimEnd(':').Trim().Replace(" ", "__") + " like '%" + strGlobalString + "%'";
                        }
                    }
                }
                strAllFields = SetRatingsFilterPortion(strAllFields, curr, strAndOr);
                strAllFields = SetOrientationFilterPortion(strAllFields, curr, strAndOr);
                strAllFields = SetFileTypeFilterPortion(strAllFields, curr);
            }
            else
            {
                bool bRetVal;
                // In per-field mode the checks scan every field instead of the global string. Each
                // non-empty field then becomes a "column value" entry for BuildDataQuery.
                if (!(bRetVal = SpecialOperatorCheck(ref curr, false)))
                    return false;//misuse of lowercase 'and/or/not/empty/null' found

                if(!bRetVal)
                    if (!ValidityCheck(ref curr, false))
                        return false;

                //key word filters with dbs
                if (curr.strTitle != "" && curr.strTitle != null)
                    alFields.Add("title " + curr.strTitle);
                if (curr.strAuthor != "" && curr.strAuthor != null)
                    alFields.Add("author " + curr.strAuthor);
                if (curr.strSubject != "" && curr.strSubject != null)
                    alFields.Add("subject " + curr.strSubject);
                if (curr.strKeywords != "" && curr.strKeywords != null)
                    alFields.Add("keywords " + curr.strKeywords);
                if (curr.strNotes != "" && curr.strNotes != null)
                    alFields.Add("notes " + curr.strNotes);
                if (curr.strDescription != "" && curr.strDescription != null)
                    alFields.Add("description " + curr.strDescription);

                if (curr.strHeadline != "" && curr.strHeadline != null)
                    alFields.Add("Headline " + curr.strHeadline);
                if (curr.strIPTCSubjectCode != "" && curr.strIPTCSubjectCode != null)
                    alFields.Add("IPTCSubjectCode " + curr.strIPTCSubjectCode);
                if (curr.strDescriptionWriter != "" && curr.strDescriptionWriter != null)
                    alFields.Add("DescriptionWriter " + curr.strDescriptionWriter);
                if (curr.strDateCreated != "" && curr.strDateCreated != null)
                    alFields.Add("DateCreated " + curr.strDateCreated);
                if (curr.strIPTCScene != "" && curr.strIPTCScene != null)
                    alFields.Add("IPTCScene " + curr.strIPTCScene);
                if (curr.strImgLocation != "" && curr.strImgLocation != null)
                    alFields.Add("ImgLocation " + curr.strImgLocation);
                if (curr.strImgCity != "" && curr.strImgCity != null)
                    alFields.Add("ImgCity " + curr.strImgCity);
                if (curr.strImgStateProvince != "" && curr.strImgStateProvince != null)
                    alFields.Add("ImgStateProvince " + curr.strImgStateProvince);
                if (curr.strImgCountry != "" && curr.strImgCountry != null)
                    alFields.Add("ImgCountry " + curr.strImgCountry);
                if (curr.strImgISOCountryCode != "" && curr.strImgISOCountryCode != null)
                    alFields.Add("ImgISOCountryCode " + curr.strImgISOCountryCode);
                if (curr.strCreatorsJobTitle != "" && curr.strCreatorsJobTitle != null)
                    alFields.Add("CreatorsJobTitle " + curr.strCreatorsJobTitle);
                if (curr.strCreatorsAddress != "" && curr.strCreatorsAddress != null)
                    alFields.Add("CreatorsAddress " + curr.strCreatorsAddress);
                if (curr.strCreatorsCity != "" && curr.strCreatorsCity != null)
                    alFields.Add("CreatorsCity " + curr.strCreatorsCity);
                if (curr.strCreatorsStateProvince != "" && curr.strCreatorsStateProvince != null)
                    alFields.Add("CreatorsStateProvince " + curr.strCreatorsStateProvince);
                if (curr.strCreatorsPostalCode != "" && curr.strCreatorsPostalCode != null)
                    alFields.Add("CreatorsPostalCode " + curr.strCreatorsPostalCode);
                if (curr.strCreatorsCountry != "" && curr.strCreatorsCountry != null)
                    alFields.Add("CreatorsCountry " + curr.strCreatorsCountry);
                if (curr.strCreatorsPhones != "" && curr.strCreatorsPhones != null)
                    alFields.Add("CreatorsPhones " + curr.strCreatorsPhones);
                if (curr.strCreatorsEmails != "" && curr.strCreatorsEmails != null)
                    alFields.Add("CreatorsEmails " + curr.strCreatorsEmails);
                if (curr.strCreatorsWebsites != "" && curr.strCreatorsWebsites != null)
                    alFields.Add("CreatorsWebsites " + curr.strCreatorsWebsites);
                if (curr.strJobIdentifier != "" && curr.strJobIdentifier != null)
                    alFields.Add("JobIdentifier " + curr.strJobIdentifier);
                if (curr.strInstructions != "" && curr.strInstructions != null)
                    alFields.Add("Instructions " + curr.strInstructions);
                if (curr.strProvider != "" && curr.strProvider != null)
                    alFields.Add("Provider " + curr.strProvider);
                if (curr.strSource != "" && curr.strSource != null)
                    alFields.Add("Source " + curr.strSource);
                if (curr.strCopyrightNotice != "" && curr.strCopyrightNotice != null)
                    alFields.Add("CopyrightNotice " + curr.strCopyrightNotice);
                if (curr.strRightsUsageTerms != "" && curr.strRightsUsageTerms != null)
                    alFields.Add("RightsUsageTerms " + curr.strRightsUsageTerms);
                if (curr.strCategory != "" && curr.strCategory != null)
                    alFields.Add("Category " + curr.strCategory);
                if (curr.strCategoriesSupp != "" && curr.strCategoriesSupp != null)
                    alFields.Add("CategoriesSupp " + curr.strCategoriesSupp);


                //custom fields
                for (int i = 0; i < curr.m_listCustomMetadata.Count; i++)
                    if (curr.m_listCustomMetadata[i].DataValue != "" && curr.m_listCustomMetadata[i].DataValue != null)
                        alFields.Add(curr.m_listCustomMetadata[i].Label.Replace(" ", "__") + " " + curr.m_listCustomMetadata[i].DataValue);
                
                // Custom metadata entries above use their label, with spaces replaced by "__", as
                // the column name. BuildDataQuery turns all entries into one grouped expression.
                // When no field is filled, strAllFields stays empty.
                if (alFields.Count > 0)
                    strAllFields += BuildDataQuery(alFields);

                
                // Each helper wraps what is already built in parentheses before joining, so
                // earlier OR terms stay grouped.
                strAllFields = SetRatingsFilterPortion(strAllFields, curr, strAndOr);
                strAllFields = SetOrientationFilterPortion(strAllFields, curr, strAndOr);

                // Text EXIF values use a substring like, joined with the same AND/OR setting.
                if (curr.exif_version != "" && curr.exif_version != null)
                {
                    if (strAllFields != "")
                        strAllFields += strAndOr;
                    strAllFields = strAllFields + "exif_version like '%" + HelpersSql.FieldCheck(curr.exif_version) + "%'";
                }
                if (curr.camera_model != "" && curr.camera_model != null)
                {
                    if (strAllFields != "")
                        strAllFields += strAndOr;
                    strAllFields = strAllFields + "camera_model like '%" + HelpersSql.FieldCheck(curr.camera_model) + "%'";
                }
                // A range is added when either bound is set. See SetNumRange for how one or two
                // bounds are written.
                if ((curr.width != -1) || (curr.width_high != -1))
                    SetNumRange(ref strAllFields, strAndOr, "width", curr.width, curr.width_high);
                if ((curr.height != -1) || (curr.height_high != -1))
                    SetNumRange(ref strAllFields, strAndOr, "height", curr.height, curr.height_high);
                if ((curr.dExposureTime != -1) || (curr.dExposureTimeHigh != -1))
                    SetNumRange(ref strAllFields, strAndOr, "dexposure", curr.dExposureTime, curr.dExposureTimeHigh);
                if ((curr.f_number != -1) || (curr.f_number_high != -1))
                    SetNumRange(ref strAllFields, strAndOr, "f_number", curr.f_number, curr.f_number_high);
                if ((curr.dAperture != -1) || (curr.dApertureHigh != -1))
                    SetNumRange(ref strAllFields, strAndOr, "daperture", curr.dAperture, curr.dApertureHigh);
                if ((curr.iso != -1) || (curr.isoHigh != -1))
                    SetNumRange(ref strAllFields, strAndOr, "iso", curr.iso, curr.isoHigh);
                // flash_fired_set separates "not searched" from "searched for false", giving
                // "flash_fired = 0" or "flash_fired = 1".
                if (curr.flash_fired_set)
                {
                    if (strAllFields != "")
                        strAllFields += strAndOr;
                    string strFlashFired = "0";
                    if (curr.flash_fired)
                        strFlashFired = "1";
                    strAllFields = strAllFields + "flash_fired = " + strFlashFired;
                }

                strAllFields = SetFileTypeFilterPortion(strAllFields, curr);
            }

            // Nothing is applied to the view here; BuildDataFilter calls SetFilter after this
            // returns true.
            SetSearchWithinCurrResults(bSearchWithinCurrResults, strAllFields);

            return true;
        }

        /// <summary>
        /// eNone adds nothing. Otherwise the existing text is wrapped, giving for example "(A) and
        /// height &gt; width" for portrait; landscape uses width &gt; height. Square images match
        /// neither.
        /// </summary>
        private static string SetOrientationFilterPortion(string strFilter, PhotoInfo pi, string strAndOr)
        {
            if (pi.enumOrientation != PhotoGlobals.Orientation.eNone)
            {
                if (strFilter != "")
                {
                    //put parens around strAllFields
                    strFilter = "(" + strFilter + ")";
                    strFilter += strAndOr;
                }

                if (pi.enumOrientation == PhotoGlobals.Orientation.ePortrait)
                    strFilter += "height > width";
                else if (pi.enumOrientation == PhotoGlobals.Orientation.eLandscape)
                    strFilter += "width > (height)";
            }
            return strFilter;
        }
        /// <summary>
        /// A rating of 0 means no rating filter. Rating 3 adds "Urgency=3", wrapping any existing
        /// text first, as the orientation helper does.
        /// </summary>
        private static string SetRatingsFilterPortion(string strFilter, PhotoInfo pi, string strAndOr)
        {
            if (pi.iRatingGlobal != 0)
            {
                if (strFilter != "")
                {
                    //put parens around strAllFields
                    strFilter = "(" + strFilter + ")";
                    strFilter += strAndOr;
                }

                strFilter = strFilter + "Urgency=" + pi.iRatingGlobal.ToString();
            }
            return strFilter;
        }
        /// <summary>
        /// The types count as all checked when every supported file type is selected; unsupported
        /// types are ignored, and in that case no condition is added. Otherwise the extension lists
        /// of the selected types become a FileType IN list. It is always joined with " and ",
        /// whatever the AND/OR setting, giving "((A) and (FileType in (...)))" when text A already
        /// exists.
        /// </summary>
        private static string SetFileTypeFilterPortion(string strFilter, PhotoInfo pi)
        {
            bool bAllChecked = (!PhotoGlobals.Globals.g_bFilesSupported_Photos || pi.bSearchFileType_Photos) &&
                 (!PhotoGlobals.Globals.g_bFilesSupported_PDFs || pi.bSearchFileType_PDFs) &&
                 (!PhotoGlobals.Globals.g_bFilesSupported_Video || pi.bSearchFileType_Video) &&
                 (!PhotoGlobals.Globals.g_bFilesSupported_Audio || pi.bSearchFileType_Audio);

            if(!bAllChecked)
            {
                string strOperator = string.Empty;

                if(strFilter != "")
                {
                    strFilter = "(" + strFilter + ")";
                    strOperator += " and ";
                }

                strOperator += "(FileType in (";

                string strFileTypes = string.Empty;
                if (pi.bSearchFileType_Photos)
                {
                    strFileTypes += PhotoGlobals.Globals.EXT_LIST_Photo;
                    strFileTypes += PhotoGlobals.Globals.EXT_LIST_GHOST_CONV_TO_VIEW;
                }
                if (pi.bSearchFileType_PDFs)
                    strFileTypes += PhotoGlobals.Globals.EXT_LIST_PDF;
                if (pi.bSearchFileType_Video)
                    strFileTypes += PhotoGlobals.Globals.EXT_LIST_Video;
                if (pi.bSearchFileType_Audio)
                    strFileTypes += PhotoGlobals.Globals.EXT_LIST_Audio;

                // For a list written like ".jpg .png ", the two replacements give "'jpg', 'png',
                // ", and removing the last two characters gives "'jpg', 'png'".
                strFileTypes = strFileTypes.Replace('.', '\'');
                strFileTypes = strFileTypes.Replace(" ", "', ");
                // With no type ticked the list is "''", which matches no file.
                strFileTypes = strFileTypes.Length > 1 ? strFileTypes.Remove(strFileTypes.Length - 2) : "''";

                strOperator += strFileTypes;
                strOperator += "))";

                if (strFilter == "")
                {
                    strFilter = strOperator;
                }
                else
                {
                    // Here strFilter is already "(A)" and strOperator starts with " and ", so the
                    // outer parentheses enclose both parts.
                    strFilter = "(" + strFilter + strOperator + ")";
                }
            }
            return strFilter;
        }

        //part of the dbg filter code to see if the typed text will cause a query failure
        private bool ValidityCheck(ref PhotoInfo pi, bool bIsGlobalSearch)
        {
            // Runs two passes: the first sums operator-placement problems, the second sums bracket
            // problems. A pass that finds problems shows QueryFailureDlg. OK returns true at once
            // and skips any later pass, Cancel returns false, and any other dialog result falls
            // through to the next step.
            int iRetValue = 0;
            if (bIsGlobalSearch)
            {
                iRetValue += FieldStartsAndEndsCorrectly(pi.strGlobalFilter);
            }
            else
            {
                iRetValue += FieldStartsAndEndsCorrectly(pi.strTitle);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strAuthor);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strSubject);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strKeywords);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strNotes);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strDescription);

                iRetValue += FieldStartsAndEndsCorrectly(pi.strDateCreated);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strIPTCScene);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgLocation);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgCity);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgStateProvince);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgCountry);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgISOCountryCode);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsJobTitle);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsAddress);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsCity);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsStateProvince);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsPostalCode);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsCountry);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsPhones);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsEmails);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsWebsites);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strJobIdentifier);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strInstructions);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strProvider);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strSource);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCopyrightNotice);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strRightsUsageTerms);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCategory);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCategoriesSupp);
            }

                if(iRetValue > 0)
                {
                    string str = "Invalid use of AND, OR, EMPTY or NULL.";
                    QueryFailureDlg dlg = new QueryFailureDlg(str);
                    switch (dlg.ShowDialog())
                    {
                        case DialogResult.OK:
                            return true;
                        case DialogResult.Cancel:
                            return false;
                    }
                }

            iRetValue = 0;
	        if(bIsGlobalSearch)
            {
                iRetValue += FieldBracketsCheck(pi.strGlobalFilter);
            }
            else
            {
                iRetValue += FieldBracketsCheck(pi.strTitle);
                iRetValue += FieldBracketsCheck(pi.strAuthor);
                iRetValue += FieldBracketsCheck(pi.strSubject);
                iRetValue += FieldBracketsCheck(pi.strKeywords);
                iRetValue += FieldBracketsCheck(pi.strNotes);
                iRetValue += FieldBracketsCheck(pi.strDescription);

                iRetValue += FieldStartsAndEndsCorrectly(pi.strDateCreated);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strIPTCScene);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgLocation);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgCity);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgStateProvince);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgCountry);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strImgISOCountryCode);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsJobTitle);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsAddress);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsCity);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsStateProvince);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsPostalCode);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsCountry);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsPhones);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsEmails);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCreatorsWebsites);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strJobIdentifier);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strInstructions);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strProvider);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strSource);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCopyrightNotice);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strRightsUsageTerms);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCategory);
                iRetValue += FieldStartsAndEndsCorrectly(pi.strCategoriesSupp);
            }
                
                if(iRetValue > 0)
                {
                string str = "It is invalid to use brackets within search fields.  While a search such as 'Keywords: Paris AND (Painting OR Fresco)' is logically correct it isn't supported in the current version of LorroRia.";
                QueryFailureDlg dlg = new QueryFailureDlg(str);
                switch (dlg.ShowDialog())
                    {
                        case DialogResult.OK:
                            return true;
                        case DialogResult.Cancel:
                            return false;
                    }
                }

            return true;
        }

        //part of the dbg filter code to see if the typed text will cause a query failure
        private int FieldStartsAndEndsCorrectly(string strFieldData)
        {
            // Returns a count of problems rather than a flag, and callers only compare it with
            // zero. A leading "AND " or "OR " and a trailing " AND" or " OR" each count, as does
            // any lowercase "empty" or "null". "not empty" and "not null" add one more each.
            // "Paris AND" scores 1, and null input scores 0.
            int iRetValue = 0;
            if (strFieldData != null)
            {
                strFieldData = strFieldData.Trim();
                iRetValue += Convert.ToInt32(strFieldData.StartsWith("AND "));
                iRetValue += Convert.ToInt32(strFieldData.StartsWith("OR "));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(FDV_AND));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(" OR"));

                if (strFieldData.Contains("empty") &&
                        strFieldData != "EMPTY" &&
                        strFieldData != "NOT EMPTY")
                    iRetValue++;

                if (strFieldData.Contains("not empty") &&
                        strFieldData != "NOT EMPTY")
                    iRetValue++;

                if (strFieldData.Contains("null") &&
                        strFieldData != "NULL" &&
                        strFieldData != "NOT NULL")
                    iRetValue++;

                if (strFieldData.Contains("not null") &&
                        strFieldData != "NOT NULL")
                    iRetValue++;
            }

            return iRetValue;
        }

        //part of the dbg filter code to see if the typed text will cause a query failure - we require brackets in the right places, 
        //and warn the user, rather than trying to build a sophisticated SQL query for LorroRia filtering.
        //so example search of: "Title: AND (Sunrise OR Sunset)" is disallowed in spite of being logically correct.
        private int FieldBracketsCheck(string strFieldData)
        {
            // Adds one for an opening and one for a closing parenthesis, so "(a OR b)" scores 2.
            int iRetValue = 0;
            if (strFieldData != null)
            {
                iRetValue += Convert.ToInt32(strFieldData.Contains("("));
                iRetValue += Convert.ToInt32(strFieldData.Contains(")"));
            }

            return iRetValue;
        }

        /// <summary>
        /// Uses the same dialog pattern as ValidityCheck. Any lowercase operator in the checked
        /// fields shows the warning, and OK continues with the text as typed.
        /// </summary>
        private bool SpecialOperatorCheck(ref PhotoInfo pi, bool bIsGlobalSearch)
        {
            int iRetValue = 0;
            if (bIsGlobalSearch)
            {
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strGlobalFilter);
            }
            else
            {
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strTitle);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strAuthor);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strSubject);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strKeywords);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strNotes);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strDescription);

                iRetValue += FieldLevelSpecialOperatorCheck(pi.strDateCreated);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strIPTCScene);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strImgLocation);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strImgCity);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strImgStateProvince);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strImgCountry);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strImgISOCountryCode);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsJobTitle);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsAddress);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsCity);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsStateProvince);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsPostalCode);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsCountry);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsPhones);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsEmails);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCreatorsWebsites);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strJobIdentifier);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strInstructions);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strProvider);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strSource);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCopyrightNotice);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strRightsUsageTerms);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCategory);
                iRetValue += FieldLevelSpecialOperatorCheck(pi.strCategoriesSupp);
            }

            if(iRetValue > 0)
            {
                string str = @"Lower case operators (and, or, not, empty, null) were detected.  To correctly search using such operators please use UPPERCASE (AND, OR, NOT) as shown in the example below.";
                QueryFailureDlg dlg = new QueryFailureDlg(str);
                switch (dlg.ShowDialog())
                {
                    case DialogResult.OK:
                        return true;
                    case DialogResult.Cancel:
                        return false;
                }
            }

            return true;
        }

        private int FieldLevelSpecialOperatorCheck(string strFieldData)
        {
            // Counts lowercase and, or, not, empty and null as separate words inside the text, at
            // its start or at its end, plus a trailing uppercase AND, OR or NOT. "red or blue"
            // scores 1. A value ending in " null" scores 2, because both the spaced and unspaced
            // endings match. The input is trimmed first, so only inner spacing matters.
            int iRetValue = 0;
            if (strFieldData != null)
            {
                strFieldData = strFieldData.Trim();
                iRetValue += Convert.ToInt32(strFieldData.Contains(@" and "));
                iRetValue += Convert.ToInt32(strFieldData.Contains(@" or "));
                iRetValue += Convert.ToInt32(strFieldData.Contains(@" not "));
                iRetValue += Convert.ToInt32(strFieldData.Contains(@" empty "));
                iRetValue += Convert.ToInt32(strFieldData.Contains(@" null "));

                iRetValue += Convert.ToInt32(strFieldData.StartsWith(@"and "));
                iRetValue += Convert.ToInt32(strFieldData.StartsWith(@"or "));
                iRetValue += Convert.ToInt32(strFieldData.StartsWith(@"not "));
                iRetValue += Convert.ToInt32(strFieldData.StartsWith(@"empty "));
                iRetValue += Convert.ToInt32(strFieldData.StartsWith(@"null "));

                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@" and"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@" or"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@" not"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@" empty"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@" null"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@"empty"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith(@"null"));

                iRetValue += Convert.ToInt32(strFieldData.EndsWith("AND"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith("OR"));
                iRetValue += Convert.ToInt32(strFieldData.EndsWith("NOT"));
            }

            return iRetValue;
        }

        /// <summary>
        /// Turns "column criteria" entries into one expression in two phases. First, each entry
        /// becomes one or more "column OPERATOR term" chunks. Then the chunks are walked in order,
        /// a new parenthesised group opens whenever the column changes, and groups are joined by
        /// the AND/OR setting. Ignoring what FieldCheck and CommandCheck change, "title sunset" and
        /// "keywords Paris AND Rome" with OR joining give "(title like '%sunset%') or (keywords
        /// like '%Paris%' AND keywords like '%Rome%')".
        /// </summary>
        private string BuildDataQuery(System.Collections.ArrayList alFields)
        {
            ArrayList alFormattedData = new ArrayList();
            ArrayList alNotChunks = new ArrayList();

            int iCount = 0;
            while (iCount < alFields.Count)
            {
                alNotChunks.Clear();
                string str = alFields[iCount].ToString();

                // "men;women" becomes "men OR women", so a semicolon acts as an OR between terms.
                str = str.Replace(";", FDV_OR);  //allows search for men or women...etc

                //empty, null support
                if (str.Contains("EMPTY") || str.Contains("NULL") || str.Contains("NOT EMPTY") || str.Contains("NOT NULL"))
                {
                    // The column is everything before the first space, kept with its trailing
                    // space. The entry is replaced by a whole IS NULL / LEN(TRIM()) test on that
                    // column, which the second phase copies unchanged because it contains
                    // "LEN(TRIM(".
                    int iWhiteSpace = str.IndexOf(' ');
                    string strCol = str.Substring(0, iWhiteSpace + 1);
                    if(str.Contains("NOT"))
                    {
                        str = "(" + strCol + "IS NULL OR LEN(TRIM(" + strCol + ")) > 0)";
                    }
                    else
                    {
                        str = "(" + strCol + "IS NULL OR LEN(TRIM(" + strCol + ")) < 1)";
                    }                    
                    alFormattedData.Add(str);
                }
                else if(str.Contains("AND") || str.Contains("OR") || str.Contains("NOT"))
                {
                    // "AND NOT", "OR NOT" and "BUT NOT" are folded into a plain "NOT", which the
                    // second phase writes as "AND NOT".
                    str = DoBasicAONReplacements(str);

                    int iWhiteSpace = str.IndexOf(' ');
                    string strCol = str.Substring(0, iWhiteSpace + 1);//colname
                    str = str.Remove(0, iWhiteSpace + 1);//criteria - not OR conceived OR NOT - will take the first chunk and assume safe to put into a case insensitive OR chunk

                    if (str.StartsWith("NOT"))
                                str = " " + str;//pad it, so one is left with the non-padded not if no and/or is preceeded

                    // Criteria that end in an operator have nothing for it to act on, so the whole
                    // entry is dropped and the loop moves to the next entry.
                    if (str.EndsWith("AND") || str.EndsWith("OR") || str.EndsWith("NOT"))
                    {
                        iCount++;
                        continue;
                    }
                    
                    // Text before the first operator becomes its own leading chunk, such as "Paris
                    // " in "Paris AND Rome". The following loop then collects the operator chunks.
                    iWhiteSpace = str.IndexOf(' ');
                    if (iWhiteSpace != -1)
                        {
                            string strCheck = str.Substring(0, iWhiteSpace);
                            if (!strCheck.Contains("AND") && !strCheck.Contains("OR") && !strCheck.Contains("NOT"))
                            {                
                                int iNextOperand = FindNextAON(str, 0, m_straOps);
                                alNotChunks.Add(str.Substring(0, iNextOperand));
                                str = str.Remove(0, iNextOperand);
                            }
                        }

                        //go through once looking for 'AND'
                        for (int ii = 0; ii < m_straOps.Length; ii++)
                        {
                            // For each operator, in m_straOps order, each occurrence is cut out
                            // together with the text up to the next operator of any kind, or up to
                            // the end. Each cut shortens str, so the search restarts at 0 and ends
                            // once that operator is gone. "OR a NOT b" gives "OR a " and then "NOT
                            // b".
                            int iAmpMatch = 0;
                            //keep looking through string while AON still found
                            while ((iAmpMatch = str.IndexOf(m_straOps[ii])) != -1)
                            {
                                int iNextOperand = FindNextAON(str, iAmpMatch + 1, m_straOps);
                                string strChunk = "";
                                // A result of 0 is treated like "none found", and the chunk takes
                                // the rest of the string.
                                if (iNextOperand != 99999 && iNextOperand != 0)
                                {
                                    strChunk = str.Substring(iAmpMatch, iNextOperand - iAmpMatch);
                                    str = str.Remove(iAmpMatch, iNextOperand - iAmpMatch);
                                }
                                else
                                {//no next amp, by virtue of being the 1st chunk, this one begins with 'and'
                                    strChunk = str.Substring(iAmpMatch, str.Length - iAmpMatch);
                                    str = str.Remove(iAmpMatch, str.Length - iAmpMatch);
                                }
                                alNotChunks.Add(strChunk);
                            }
                        }

                        for (int ii = 0; ii < alNotChunks.Count; ii++)
                        {
                            string strTest = alNotChunks[ii].ToString();
                            // Chunks without an operator, such as the leading chunk, get "AND ",
                            // so every chunk has the column, operator and term shape that the
                            // second phase splits on.
                            if (!strTest.Contains("AND") && !strTest.Contains("OR") && !strTest.Contains("NOT"))
                                alNotChunks[ii] = strTest.Insert(0, "AND ");
                        }

                        //add col name passed in with search term in each chunk
                        for (int ii = 0; ii < alNotChunks.Count; ii++)
                        {
                            // strCol still has its trailing space, which gives chunks such as
                            // "keywords AND Rome".
                            alNotChunks[ii] = strCol + alNotChunks[ii];
                        }
                        alFormattedData.AddRange(alNotChunks);
                }
                else
                {
                    // A plain entry "title sunset" becomes "title AND sunset".
                    str = str.Insert(str.IndexOf(' '), FDV_AND);
                    alFormattedData.Add(str);
                }
                iCount++;
            }

            String strReturn = "";
            string strFirstInstance = "";
            string strSecondInstance = "";
            string strWhitespace = "";
            string strSearchTerm = "";
            string strSave = "";
            string strAndOr;

            // This joiner connects the groups of different columns. BuildDataFilterString forces
            // it to OR for global searches.
            if (SettingsNonPersistent.AndVsOrFilter)
                strAndOr = " and ";
            else
                strAndOr = " or ";

            for (int ii = 0; ii < alFormattedData.Count; ii++)
            {
                strSecondInstance = alFormattedData[ii].ToString();
                // Each chunk is split at its first two spaces into the column, the operator word
                // and the search term. A LEN(TRIM( chunk splits into "(col", "IS" and the rest,
                // but it is copied whole.
                int iWhiteSpace = strSecondInstance.IndexOf(' ');
                int iWhiteSpace2 = strSecondInstance.IndexOf(' ', iWhiteSpace + 1);
                strFirstInstance = strSecondInstance.Substring(0, iWhiteSpace);

                if (ii == 0)
                    strSave = strFirstInstance;

                strWhitespace = strSecondInstance.Substring(iWhiteSpace, iWhiteSpace2 - iWhiteSpace);
                strWhitespace = strWhitespace.Trim();
                // A bare NOT operator is written as "AND NOT" between terms.
                if (strWhitespace == "NOT")
                    strWhitespace = "AND NOT";

                strSearchTerm = strSecondInstance.Substring(iWhiteSpace2, strSecondInstance.Length - iWhiteSpace2);
                strSearchTerm = strSearchTerm.Trim();
                
                #region strCount == 0
                // The first chunk always takes the else branch, because strSave has just been set
                // to its column. A different column closes the open group and starts a new one
                // joined by strAndOr; the first term of the new group is written without its
                // operator.
                if (strFirstInstance != strSave)
                {
                    strSave = strFirstInstance;
                    //String to be appended onto strReturn
                    if (strSecondInstance.Contains("LEN(TRIM("))
                    {
                        strReturn = strReturn + ")" + strAndOr + "(";
                        strReturn += strSecondInstance;

                    }
                    else
                    {
                        strReturn = strReturn + ")" + strAndOr + "(";
                        // When Globals.g_bSignalInsight is set and SignalInsight.IsNumericField
                        // accepts the column, an equality such as "col=200" is written instead of
                        // a substring like.
                        if ((PhotoGlobals.Globals.g_bSignalInsight) && (SignalInsight.IsNumericField(strFirstInstance)))
                        {
                            strReturn += string.Format("{0}={1}", strFirstInstance, HelpersSql.FieldCheck(strSearchTerm));
                        }
                        else
                        {
                            strReturn += string.Format("{0} like '%{1}%'", strFirstInstance, HelpersSql.FieldCheck(strSearchTerm));
                        }
                    }
                }
                #endregion strCount == 0
                #region strCount != 0
                else
                {
                    // Case sensitivity is a table-wide DataTable setting. It affects every filter
                    // and Select on this table, not just this search.
                    m_folderDataView.Table.CaseSensitive = m_bCaseSensitive;

                    //assume the full column search word is what is desired and modify
                    if (m_bWholeWordsOnly)
                    {
                        // Whole-word mode changes only the first chunk of the whole query (ii ==
                        // 0), not the first chunk of each column.
                        if (ii == 0)
                        {
                            if (!PhotoGlobals.Globals.g_bSignalInsight || !SignalInsight.IsNumericField(strFirstInstance))
                            {
                                // Whole-word mode searches for a term that follows a semicolon,
                                // for values stored as ';'-separated lists. It only applies to the
                                // first entry, and is ANDed onto the group opened below.
                                strReturn = strReturn + strFirstInstance + " like '%;" + HelpersSql.FieldCheck(strSearchTerm) + "%' AND ";
                            }
                            else
                            { 
                                //no action due to strSearchTerm being an integer that is parsed later as a direct equal sign assignment.
                            }
                        }
                        else
                        {
                        }
                    }
                    
                    // LEN(TRIM( chunks from the EMPTY/NULL step are copied whole, with an opening
                    // parenthesis in front.
                    if (strSecondInstance.Contains("LEN(TRIM("))
                    {
                        if (ii == 0)
                            strReturn = strReturn + "(" + strSecondInstance;
                        else
                            strReturn = strReturn + "(" + strSecondInstance;
                    }
                    else
                    {
                        if (ii == 0) {
                            if ((PhotoGlobals.Globals.g_bSignalInsight) && (SignalInsight.IsNumericField(strFirstInstance))) 
                            {
                                strReturn += string.Format("({0}={1}", strFirstInstance, HelpersSql.FieldCheck(strSearchTerm));
                            }
                            else
                            {
                                strReturn += string.Format("({0} like '%{1}%'", strFirstInstance, HelpersSql.FieldCheck(strSearchTerm));
                            }
                        }
                        else
                        {                        
                            // Later chunks of the same column are joined with their own operator,
                            // as in " AND keywords like '%Rome%'" or " AND NOT keywords like
                            // '%x%'".
                            strReturn = strReturn + " " + strWhitespace + " " + strFirstInstance + " like '%" + HelpersSql.FieldCheck(strSearchTerm) + "%'";
                        }
                    }
                }
                #endregion strCount != 0
            }


            strReturn += ")";

            HelpersSql hlpSql = new HelpersSql();
            strReturn = hlpSql.CommandCheck(strReturn);

            return strReturn;
        }

        /// <summary>
        /// Every replacement yields "NOT", so "Paris AND NOT Rome" becomes "Paris NOT Rome".
        /// </summary>
        private string DoBasicAONReplacements(string str)
        {
                    str = str.Replace("AND NOT", "NOT");
                    str = str.Replace("OR NOT", "NOT");
                    str = str.Replace("BUT NOT", "NOT");
                    return str;
        }
        //helper method used during the above method (BuildQuery)
        private int FindNextAON(string str, int iStartAt, string[] m_straOps)
        {
            // Returns the lowest index, at or after iStartAt, of AND, OR or NOT, or 99999 when
            // none occurs. These are plain substring searches.
            int index1 = str.IndexOf("AND", iStartAt);
            int index2 = str.IndexOf("OR", iStartAt);
            int index3 = str.IndexOf("NOT", iStartAt);
            if (index1 == -1)//no 'and' was found
                index1 = 99999;
            if (index2 == -1)//no 'or' was found
                index2 = 99999;
            if (index3 == -1)//no 'not' was found
                index3 = 99999;

            int retVal = 0;
            if (index1 < index2 && index1 < index3)
                retVal = index1;
            else if (index2 < index1 && index2 < index3)
                retVal = index2;
            else
                retVal = index3;

        return retVal;
     }

        /// <summary>
        /// Every filter change ends here: the merged filter is applied as the RowFilter and the
        /// sort is applied again. With no view, nothing is applied. An invalid expression is logged
        /// and not rethrown.
        /// </summary>
        public void SetFilter()
        {
            PhotoGlobals.DBGLogging.Log("in FolderDataView.cs Set Filter.  Folder filter:" + m_strFolderFilter + ".  Data filter:" + m_strDataFilter);

            string strFilter = BuildFilter();

            if (m_folderDataView != null)
            {
                try
                {
                    PhotoGlobals.DBGLogging.Log("About to set RowFilter:" + strFilter);
                    this.m_folderDataView.RowFilter = strFilter;

                    PhotoGlobals.DBGLogging.Log("About to set sort order: " + m_strSort);
                    SetSort();
                }
                catch (Exception dboo)
                {
                    PhotoGlobals.DBGLogging.Log("Exception in SetFilter: " + dboo.Message + "\r\nFilter is: " + strFilter);
                }
            }

            PhotoGlobals.DBGLogging.Log("Leaving Set Filter normally.");
        }

        //this bullseyes what folders and images we'll include in the right pane
        private string BuildFilter()
        {
            // Folder rows are shown when they match the folder filter alone, while other rows must
            // match both filters. With folder F and data D the result is "((F) and is_a_folder =
            // 1) or ((D) and (F))", so folder rows stay visible during a search. When both strings
            // are empty the filter is empty and every row shows.
            string strFilter;

            if (m_strFolderFilter == "")
            {
                strFilter = m_strDataFilter;
            }
            else if (m_strDataFilter == "")
            {
                strFilter = m_strFolderFilter;
            }
            else
            {
                strFilter = "((" + m_strFolderFilter + ") and is_a_folder = 1) or ((" + m_strDataFilter + ") and (" + m_strFolderFilter + "))";
            }

            return strFilter;
        }
        #endregion PRIVATE METHODS

        #region FOLDERDATAVIEW HELPERS
        /// <summary>
        /// Each '[' or ']' is wrapped in brackets so a like pattern treats it literally: "a[1]"
        /// becomes "a[[]1[]]". Every other character is copied unchanged.
        /// </summary>
        private string EscapeRowFilter(string value)
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char character = value[i];
                if ((character == '[') || (character == ']'))
                {
                    builder.Append("[").Append(character).Append("]");
                }
                else
                {
                    builder.Append(character);
                }
            }
            return builder.ToString();
        }

        //to be used when adding row to FolderDataView when a file has been itself added dynamically.        
        public bool AddNewRecord_InMem(int iImgId)
        {
            // Builds an in-memory row for a newly added file or folder without reloading the
            // table. The row is added with only img_id before the data is used, because
            // UpdateImageData_InMem finds its row by selecting on img_id. Returns false when that
            // update fails, and the row stays in the table.
            bool retVal = true;

            PhotoInfo pi = new PhotoInfo();
            pi.iImgId = iImgId;
 
            DataRow iRow = m_fullDataSet.Tables["images"].NewRow();
            iRow["img_id"] = pi.iImgId;
            m_fullDataSet.Tables["images"].Rows.Add(iRow);
            m_dataAccess.RetrieveImageData(pi);

            // A folder row uses its own path as folder_fullpath; a file uses its path with the
            // filename stripped.
            if (pi.bIsAFolder)
                iRow["folder_fullpath"] = pi.strFullPath;
            else
                iRow["folder_fullpath"] = FileUtilities.StripFilename(pi.strFullPath);

            // The parent is looked up by the folder path just written, so that column must be set
            // first.
            string strParentId = m_dataAccess.GetParentFolderId(iRow["folder_fullpath"].ToString());
            // An empty parent id is stored as DBNull, which is what the "parent_folder_id IS NULL"
            // test in ShowRootFoldersOnly matches.
            if (strParentId.Length == 0)
                iRow["parent_folder_id"] = Convert.DBNull;
            else
                iRow["parent_folder_id"] = strParentId;

            //set these fields manually            
            retVal = UpdateImageData_InMem(pi,true);
            // These structural columns are written after the metadata update, straight from the
            // fetched PhotoInfo.
            iRow["is_a_folder"] = pi.bIsAFolder;
			iRow["folder_id"] = pi.iFolderId;
            iRow["img_state"] = pi.strImgStateOnlineOffline;
            iRow["img_loc"] = pi.strFullPath;

            return retVal;
        }

        //only this in the GUI uses this update, used when the user may change the dear notes field value of a file
        public bool UpdateImageData_InMem(PhotoInfo pi, bool bUpdateNotesField)
        {
             // Copies metadata from pi into the first row with that img_id. A missing row makes
             // rows[0] throw, and a failing column stops the copy; either way the method returns
             // false, and columns already written stay changed. Notes are written only when asked
             // for. Custom fields use their label, with spaces turned into "__", as the column
             // name.
             bool bRetVal = true;
            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_id = " + pi.iImgId);
                rows[0]["title"] = pi.strTitle;
                rows[0]["description"] = pi.strDescription;
                rows[0]["author"] = pi.strAuthor;
                rows[0]["subject"] = pi.strSubject;
                rows[0]["keywords"] = pi.strKeywords;
                if (bUpdateNotesField)
                    rows[0]["notes"] = pi.strNotes;
                rows[0]["Urgency"] = pi.iRatingGlobal;
                rows[0]["Headline"] = pi.strHeadline;
                rows[0]["IPTCSubjectCode"] = pi.strIPTCSubjectCode;
                rows[0]["DescriptionWriter"] = pi.strDescriptionWriter;
                rows[0]["DateCreated"] = pi.strDateCreated;
                rows[0]["IPTCScene"] = pi.strIPTCScene;
                rows[0]["ImgLocation"] = pi.strImgLocation;
                rows[0]["ImgCity"] = pi.strImgCity;
                rows[0]["ImgStateProvince"] = pi.strImgStateProvince;
                rows[0]["ImgCountry"] = pi.strImgCountry;
                rows[0]["ImgISOCountryCode"] = pi.strImgISOCountryCode;
                rows[0]["CreatorsJobTitle"] = pi.strCreatorsJobTitle;
                rows[0]["CreatorsAddress"] = pi.strCreatorsAddress;
                rows[0]["CreatorsCity"] = pi.strCreatorsCity;
                rows[0]["CreatorsStateProvince"] = pi.strCreatorsStateProvince;
                rows[0]["CreatorsPostalCode"] = pi.strCreatorsPostalCode;
                rows[0]["CreatorsCountry"] = pi.strCreatorsCountry;
                rows[0]["CreatorsPhones"] = pi.strCreatorsPhones;
                rows[0]["CreatorsEmails"] = pi.strCreatorsEmails;
                rows[0]["CreatorsWebsites"] = pi.strCreatorsWebsites;
                rows[0]["JobIdentifier"] = pi.strJobIdentifier;
                rows[0]["Instructions"] = pi.strInstructions;
                rows[0]["Provider"] = pi.strProvider;
                rows[0]["Source"] = pi.strSource;
                rows[0]["CopyrightNotice"] = pi.strCopyrightNotice;
                rows[0]["RightsUsageTerms"] = pi.strRightsUsageTerms;
                rows[0]["Category"] = pi.strCategory;
                rows[0]["CategoriesSupp"] = pi.strCategoriesSupp;
                rows[0]["Latitude"] = pi.strLatitude;
                rows[0]["Longitude"] = pi.strLongitude;
                rows[0]["Altitude"] = pi.strAltitude;
                rows[0]["AltitudeRef"] = pi.strAltitudeRef;
                rows[0]["Direction"] = pi.strImgDirection;
                rows[0]["DirectionRef"] = pi.strImgDirection;
                rows[0]["Track"] = pi.strTrack;

                if (pi.m_listCustomMetadata.Count > 0)
                {
                    for (int i = 0; i < pi.m_listCustomMetadata.Count; i++)
                        rows[0][pi.m_listCustomMetadata[i].Label.Replace(" ", "__")] = pi.m_listCustomMetadata[i].DataValue;
                }
            }
            catch (Exception ex)
            {
                string strWhat = ex.Message;
                bRetVal = false;
            }
            return bRetVal;
        }

        /// <summary>
        /// Adds one to pi.iViewCnt, so the caller's object changes as well, and writes the new
        /// count along with today's date.
        /// </summary>
        public bool UpdateViewedData_InMem(PhotoInfo pi)
        {
            bool retVal = true;
            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_id = " + pi.iImgId);

                pi.iViewCnt++;
                rows[0]["view_cnt"] = pi.iViewCnt;

                DateTime dtChange = DateTime.Now;

                // The date is year, month and day joined by hyphens, and the d2 format pads month
                // 3 and day 7 to 03 and 07.
                String strDtChange = String.Format("{0}-{1:d2}-{2:d2}",  dtChange.Year, dtChange.Month, dtChange.Day);

                rows[0]["last_viewed"] = strDtChange;                
            }
            catch (Exception ex)
            {
                string strWhat = ex.Message;
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Stamps today's date into last_data_update, in the same form as UpdateViewedData_InMem.
        /// Failures are logged and return false.
        /// </summary>
        public bool UpdateLastDataUpdate_InMem(PhotoInfo pi)
        {
            bool retVal = true;
            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_id = " + pi.iImgId);

               DateTime dtChange = DateTime.Now;

                string strDtChange = String.Format("{0}-{1:d2}-{2:d2}", dtChange.Year, dtChange.Month, dtChange.Day);

                rows[0]["last_data_update"] = strDtChange;
            }
            catch (Exception ex)
            {
                retVal = false;
                PhotoGlobals.DBGLogging.Log("Exception in UpdateLastDataUpdate_InMem: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Writes only width and height. A missing row makes rows[0] throw, and the method returns
        /// false.
        /// </summary>
        public bool UpdateExifHeightAndWidth_InMem(PhotoInfo pi)
        {
            bool retVal = true;
            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_id = " + pi.iImgId);

                rows[0]["width"] = pi.width;
                rows[0]["height"] = pi.height;
            }
            catch (Exception ex)
            {
                retVal = false;
                PhotoGlobals.DBGLogging.Log("Exception in UpdateExifHeightAndWidth_InMem: " + ex.Message);
            }

            return retVal;
        }

        /// <summary>
        /// Reads from the table by img_id and ignores the view's RowFilter. Unless exactly one row
        /// matches, a new PhotoInfo with nothing filled from the table is returned. For files, the
        /// EXIF, IPTC and GPS values are read in three separate try blocks: a missing or
        /// unconvertible column stops only the rest of its own block, and the values read before it
        /// are kept.
        /// </summary>
        public PhotoInfo GetPhotoInfo_InMem(int iImgId)
        {
            PhotoInfo pi = new PhotoInfo();
            DataRow[] rows = m_folderDataView.Table.Select("img_id = " + iImgId);

            if (rows.Length == 1)
            {
                //main info used to populate thumbicons
                pi.iImgId = Convert.ToInt32(rows[0]["img_id"]);
                pi.strFullPath = rows[0]["img_loc"].ToString();
                pi.strTitle = rows[0]["title"].ToString();
                pi.strDescription = rows[0]["description"].ToString();
                pi.strAuthor = rows[0]["author"].ToString();
                pi.strSubject = rows[0]["subject"].ToString();
                pi.strKeywords = rows[0]["keywords"].ToString();
                pi.strNotes = rows[0]["notes"].ToString();
                // An empty Urgency leaves iRatingGlobal at its default instead of failing the
                // conversion.
                if (rows[0]["Urgency"].ToString().Length > 0)
                    pi.iRatingGlobal = Convert.ToInt32(rows[0]["Urgency"]);
                pi.bIsAFolder = Convert.ToBoolean(rows[0]["is_a_folder"]);
                pi.strImgStateOnlineOffline = rows[0]["img_state"].ToString();
                pi.iFolderId = Convert.ToInt32(rows[0]["folder_id"]);
                
                if (pi.bIsAFolder == false)
                {
                    try
                    {
                        pi.exif_version = rows[0]["exif_version"].ToString();
                        pi.strDateTaken = rows[0]["date_taken"].ToString();
                        // Empty dates and values starting with "00" are not parsed, so dtDateTaken
                        // stays unset.
                        if (!pi.strDateTaken.StartsWith("00") && pi.strDateTaken.Length > 0)
                            pi.dtDateTaken = DateTime.Parse(pi.strDateTaken);
                        pi.width = Convert.ToInt32(rows[0]["width"]);
                        pi.height = Convert.ToInt32(rows[0]["height"]);
                        pi.equip_make = rows[0]["equip_make"].ToString();
                        pi.camera_model = rows[0]["camera_model"].ToString();
                        pi.dExposureTime = Convert.ToDouble(rows[0]["dexposure"], CultureInfo.InvariantCulture);
                        pi.strExposureTime = rows[0]["strexposure"].ToString();
                        pi.dAperture = Convert.ToDouble(rows[0]["daperture"], CultureInfo.InvariantCulture);
                        pi.strAperture = rows[0]["straperture"].ToString();
                        pi.flash_fired = Convert.ToBoolean(rows[0]["flash_fired"]);
                        pi.iso = Convert.ToInt32(rows[0]["iso"]);
                        pi.f_number = Convert.ToDouble(rows[0]["f_number"], CultureInfo.InvariantCulture);
                    }
                    catch 
                    {
                    }
                    try
                    {
                        pi.strHeadline = rows[0]["Headline"].ToString();
                        pi.strIPTCSubjectCode = rows[0][@"IPTCSubjectCode"].ToString();
                        pi.strDescriptionWriter = rows[0][@"DescriptionWriter"].ToString();
                        pi.strDateCreated = rows[0][@"DateCreated"].ToString();
                        pi.strIPTCScene = rows[0][@"IPTCScene"].ToString();
                        pi.strImgLocation = rows[0][@"ImgLocation"].ToString();
                        pi.strImgCity = rows[0][@"ImgCity"].ToString();
                        pi.strImgStateProvince = rows[0][@"ImgStateProvince"].ToString();
                        pi.strImgCountry = rows[0][@"ImgCountry"].ToString();
                        pi.strImgISOCountryCode = rows[0][@"ImgISOCountryCode"].ToString();
                        pi.strCreatorsJobTitle = rows[0][@"CreatorsJobTitle"].ToString();
                        pi.strCreatorsAddress = rows[0][@"CreatorsAddress"].ToString();
                        pi.strCreatorsCity = rows[0][@"CreatorsCity"].ToString();
                        pi.strCreatorsStateProvince = rows[0][@"CreatorsStateProvince"].ToString();
                        pi.strCreatorsPostalCode = rows[0][@"CreatorsPostalCode"].ToString();
                        pi.strCreatorsCountry = rows[0][@"CreatorsCountry"].ToString();
                        pi.strCreatorsPhones = rows[0][@"CreatorsPhones"].ToString();
                        pi.strCreatorsEmails = rows[0][@"CreatorsEmails"].ToString();
                        pi.strCreatorsWebsites = rows[0][@"CreatorsWebsites"].ToString();
                        pi.strJobIdentifier = rows[0][@"JobIdentifier"].ToString();
                        pi.strInstructions = rows[0][@"Instructions"].ToString();
                        pi.strProvider = rows[0][@"Provider"].ToString();
                        pi.strSource = rows[0][@"Source"].ToString();
                        pi.strCopyrightNotice = rows[0][@"CopyrightNotice"].ToString();
                        pi.strRightsUsageTerms = rows[0][@"RightsUsageTerms"].ToString();
                        pi.strCategory = rows[0][@"Category"].ToString();
                        pi.strCategoriesSupp = rows[0][@"CategoriesSupp"].ToString();
                    }
                    catch
                    {
                    }
                    try
                    {
                        pi.strLatitude = rows[0]["Latitude"].ToString();
                        pi.strLongitude = rows[0]["Longitude"].ToString();
                        pi.strAltitude = rows[0]["Altitude"].ToString();
                        pi.strAltitudeRef = rows[0]["AltitudeRef"].ToString();
                        pi.strImgDirection = rows[0]["Direction"].ToString();
                        pi.strImgDirection = rows[0]["DirectionRef"].ToString();
                        pi.strTrack = rows[0]["Track"].ToString();

 
                    }
                    catch
                    {
                    }

                }
 
            }

            return pi;
        }

        public bool ImgRecordExists_InMem(string strFullpath)
        {
            // True when at least one row has exactly this img_loc.
            return (m_fullDataSet.Tables["images"].Select("img_loc = '" + HelpersSql.FieldCheck(strFullpath) +"'").GetLength(0) > 0);
        }

        public int GetImgIdFromPath_InMem(string strFullpath)
        {
            // Returns -1 when no row has this img_loc (rows[0] throws) or when its img_id does not
            // convert. With several matches, the first row is used.
            int iRetVal = -1;
            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_loc = '" + HelpersSql.FieldCheck(strFullpath) + "'");
                iRetVal = Convert.ToInt32(rows[0]["img_id"]);
            }
            catch
            {
                iRetVal = -1;
            }

            return iRetVal;

        }

        public DataRowView GetImageRow(int iImgId)
        {
           // Makes img_id the table's primary key on every call so that Rows.Find can look it up.
           // This requires img_id values to be unique and non-null; otherwise assigning the key
           // throws.
           DataColumn[] Keys = new DataColumn[1];
           Keys[0] = m_fullDataSet.Tables["images"].Columns["img_id"];
           
           m_fullDataSet.Tables["images"].PrimaryKey = Keys;
           DataRow row = m_fullDataSet.Tables["images"].Rows.Find(iImgId);
           
           DataRowView dvr = m_fullDataSet.Tables["images"].DefaultView[m_fullDataSet.Tables["images"].Rows.IndexOf(row)];
           return dvr;
        }

        public DataRow GetImageDataRow(int iImgId)
        {
            // Uses the same primary-key setup. Find returns null when no row has that id.
            DataColumn[] Keys = new DataColumn[1];
            Keys[0] = m_fullDataSet.Tables["images"].Columns["img_id"];
            m_fullDataSet.Tables["images"].PrimaryKey = Keys;
            DataRow dr = m_fullDataSet.Tables["images"].Rows.Find(iImgId);

            return dr;
        }

        //Called when file edited within LorroRia
        public bool RenameFile(string strCurrFullPath, string strNewFileFullPath)
        {
            // Renames only the first row whose img_loc starts with the old path; folder_fullpath
            // is left as it was. Returns false when nothing matches or when an exception occurs.
            bool retVal = true;

            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_loc like '" + HelpersSql.EscapeDataSetLikeValue(strCurrFullPath) + "%'");
                if (rows.Length < 1)
                    retVal = false;
                else
                    rows[0]["img_loc"] = strNewFileFullPath;
            }
            catch (Exception ex)
            {
                PhotoGlobals.DBGLogging.Log("Exception in FolderDataView.RenameFolder. Message is: " + ex.Message);
                retVal = false;
            }

            return retVal;
        }

        public bool RenameFolder(string strCurrFullPath, string strNewFolderFullPath)
        {
            // Rows are chosen by a folder_fullpath prefix. The folder's own row gets the new path
            // in both columns, and rows below it get the old prefix replaced. With old "C:\A" and
            // new "C:\B", "C:\A\x.jpg" becomes "C:\B\x.jpg", and its folder_fullpath is recomputed
            // from the renamed path with StripFilename.
            bool retVal = true;

            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("folder_fullpath like '" + HelpersSql.EscapeDataSetLikeValue(strCurrFullPath) + "%'");
                if (rows.Length < 1)
                    retVal = false;
                else
                {
                    int i = 0;
                    foreach (DataRow row in rows)
                    {
                        if (row["img_loc"].ToString() == strCurrFullPath)
                        {
                            row["img_loc"] = strNewFolderFullPath;
                            row["folder_fullpath"] = strNewFolderFullPath;
                        }
                        else
                        {
                            string strImgLoc = row["img_loc"].ToString();
                            // The trailing backslash stops a sibling such as "C:\AB" from being
                            // renamed with "C:\A", which the folder_fullpath like prefix alone
                            // would include.
                            if (strImgLoc.StartsWith(FileUtilities.EnsureBackslash(strCurrFullPath)))
                            {
                                // The new path is joined to the part of the old path after the old
                                // folder, so in the example above "C:\B" + "\x.jpg".
                                string strRenamed = strNewFolderFullPath + strImgLoc.Substring(strCurrFullPath.Length, strImgLoc.Length - strCurrFullPath.Length);                                    
                                    row["img_loc"] = strRenamed;
                                    // Subfolder rows take the renamed path itself as their
                                    // folder_fullpath.
                                    if (row["is_a_folder"].ToString() == "0")
                                        row["folder_fullpath"] = FileUtilities.StripFilename(strRenamed);
                                    else
                                        row["folder_fullpath"] = strRenamed;
                            }
                        }


                        i++;
                    }
                }
            }
            catch (Exception ex)
            {
                PhotoGlobals.DBGLogging.Log("Exception in FolderDataView.RenameFolder. Message is: " + ex.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Removes the row from the collection entirely instead of marking it deleted, so it
        /// disappears from every view on the table. Returns false when the lookup or the removal
        /// throws.
        /// </summary>
        public bool DeleteImage(int iImgId)
        {
            bool retVal = true;
            try
            {
                DataRow row = GetImageDataRow(iImgId);
                m_fullDataSet.Tables["images"].Rows.Remove(row);
            }
            catch (Exception ex)
            {
                PhotoGlobals.DBGLogging.Log("Exception in DeleteImage: " + ex.Message);
                retVal = false;
            }
            return retVal;            
        }

        public bool DeleteFolder(string strFullPath)
        {
            bool retVal = true;

            try
            {
                // Matches rows inside the folder (the path plus a backslash as prefix) and rows
                // whose folder_fullpath is the folder itself. "C:\A" catches "C:\A" and
                // "C:\A\...", but not "C:\AB". Returns false when nothing matches.
                string strWhere = "folder_fullpath like '" + HelpersSql.FieldCheck(FileUtilities.EnsureBackslash(strFullPath)) + "%'" +
                               " OR folder_fullpath = '" + HelpersSql.FieldCheck(FileUtilities.RemoveBackslash(strFullPath)) + "'";

                DataRow[] rows = m_fullDataSet.Tables["images"].Select(strWhere);
                if (rows.Length < 1)
                    retVal = false;
                else
                {
                    for (int i = 0; i < rows.Length; i++)
                        m_fullDataSet.Tables["images"].Rows.Remove(rows[i]);               
                }
            }
            catch (Exception ex)
            {
                PhotoGlobals.DBGLogging.Log("Exception in DeleteFolder: " + ex.Message);
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// True only when exactly one row has this img_loc, after any trailing backslash is
        /// removed, and its is_a_folder reads as "1". No match, several matches or an exception all
        /// give false.
        /// </summary>
        public bool IsAFolder(string strFullPath)
        {
            bool bRetVal = true;

            strFullPath = FileUtilities.RemoveBackslash(strFullPath);

            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_loc = '" + HelpersSql.FieldCheck(strFullPath) + "'");
                if (rows.Length != 1)
                    bRetVal = false;
                else
                {
                    if (rows[0]["is_a_folder"].ToString() == "1")
                        bRetVal = true;
                    else
                        bRetVal = false;
                }
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// Uses the same single-row lookup. True when img_state equals FOLDERS_STATE_ARCHIVED,
        /// ignoring case.
        /// </summary>
        public bool IsImgOffline(string strFullPath)
        {
            bool bRetVal = true;

            strFullPath = FileUtilities.RemoveBackslash(strFullPath);

            try
            {
                DataRow[] rows = m_fullDataSet.Tables["images"].Select("img_loc = '" + HelpersSql.FieldCheck(strFullPath) + "'");
                if (rows.Length != 1)
                    bRetVal = false;
                else
                {
                    if (rows[0]["img_state"].ToString().ToLower() == PhotoGlobals.Globals.FOLDERS_STATE_ARCHIVED.ToLower())
                        bRetVal = true;
                    else
                        bRetVal = false;
                }
            }
            catch
            {
                bRetVal = false;
            }

            return bRetVal;
        }

        /// <summary>
        /// The current sort expression, as SortBy wrote it.
        /// </summary>
        public string SortStr
        {
            get { return m_strSort; }
        }

        #endregion FOLDERDATAVIEW HELPERS

        #region FOLDER VIEW USER SWITCHABLE SORT COLUMN (FLATTENED OR NOT...BUT NOT RECURSIVE)
        //based on a FDV member DataView (and being sent user-switchable column), return a List<PhotoInfo> that can be used
        //to build the subsequent list view
        public List<PhotoInfo> BuildPIListWithDataFromDataView(DataRowView[] dataRows)
        {
            // Files pass through as they are, and each folder row is replaced by every file below
            // it at any depth, using the live view's flattened filter. Each file is read again by
            // img_id through GetPhotoInfo_InMem.
            List<PhotoInfo> result = new List<PhotoInfo>();

            foreach (DataRowView row in dataRows)
            {
                if (Convert.ToBoolean(row["is_a_folder"]))
                    AddPIListFolder(row, ref result);
                else
                    result.Add(GetPhotoInfo_InMem(Convert.ToInt32(row["img_id"])));                
            }

            return result;
        }

        private void AddPIListFolder(DataRowView dataRow, ref List<PhotoInfo> result)
        {
            // The shared view is refiltered and then restored from the single saved slot, so this
            // must not run while another StoreCurrFilter/RestoreFilter pair is open. Rows come out
            // in the view's current sort.
            StoreCurrFilter();
            SetFlattenedFilter(Convert.ToString(dataRow["folder_fullpath"]));

            // Only file rows are taken; folder rows in the view are skipped.
            for (int ii = 0; ii < m_folderDataView.Count; ii++)
            {
                //we know we want this list to include only images, no folders.
                if (!Convert.ToBoolean(m_folderDataView[ii]["is_a_folder"]))                    
                    result.Add(GetPhotoInfo_InMem(Convert.ToInt32(m_folderDataView[ii]["img_id"])));                
            }
            RestoreFilter();
        }
        #endregion FOLDER VIEW USER SWITCHABLE SORT COLUMN (FLATTENED OR NOT...BUT NOT RECURSIVE)

        #region FOR THE TASK VIEW FEATURE (FLATTENED DATA SETS, INCLUDING MEMBERS OF SUBFOLDERS)
        /// <summary>
        /// Performs the same expansion as BuildPIListWithDataFromDataView but keeps the DataRowView
        /// objects. They are collected in a large scratch array from position zero, then copied
        /// into an array of exactly iCurrPos entries.
        /// </summary>
        public DataRowView[] BuildFlattenedDataView(DataRowView[] dataRows)
        {
            DataRowView[] result = new DataRowView[9999999];
            int iCurrPos = 0;

            foreach (DataRowView row in dataRows)
            {
                if (Convert.ToBoolean(row["is_a_folder"]))
                    AddFlattenedDataViewFolder(row, ref result, ref iCurrPos);
                else
                    result[iCurrPos++] = row;
            }
            int iSizeDesired = iCurrPos;
            DataRowView[] result2 = new DataRowView[iSizeDesired];
            iCurrPos = 0;
            for (; iCurrPos < iSizeDesired; iCurrPos++)
                result2[iCurrPos] = result[iCurrPos];

            return result2;
        }

        /// <summary>
        /// Follows the same store, flatten and restore pattern as AddPIListFolder. iCurrPos is
        /// shared by ref, so each folder's files follow the entries already written.
        /// </summary>
        private void AddFlattenedDataViewFolder(DataRowView dataRow, ref DataRowView[] dataRowsResult, ref int iCurrPos)
        {
            StoreCurrFilter();
            SetFlattenedFilter(Convert.ToString(dataRow["folder_fullpath"]));

            for (int ii = 0; ii < m_folderDataView.Count; ii++)
            {
                if (!Convert.ToBoolean(m_folderDataView[ii]["is_a_folder"]))
                    dataRowsResult[iCurrPos++] = m_folderDataView[ii];
            }
            RestoreFilter();
        }
        #endregion FOR THE TASK VIEW FEATURE (FLATTENED DATA SETS, INCLUDING MEMBERS OF SUBFOLDERS)
    }
}
