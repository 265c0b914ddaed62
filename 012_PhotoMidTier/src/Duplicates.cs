using System;
using System.Collections.Generic;
using System.Data;
using PhotoGlobals;
using PhotoDataAccess;

namespace PhotoMidTier
{
    /// <summary>
    /// Flags catalog rows that share date_taken and date_taken_time as duplicates, then narrows
    /// that set by format, dimensions or exposure when asked. State lives in the shared
    /// FolderDataView, so a run changes the filter and the is_a_duplicate column every view of the
    /// catalog sees.
    /// </summary>
    public class Duplicates
    {
        FolderDataView m_folderDataView = FolderDataView.Instance();

        bool m_bShowThoseMarkedAsDup = false;
        bool m_bIgnoreDiffFormats = false;
        bool m_bIgnoreDiffSizes = false;
        bool m_bIgnoreDiffExposures = false;

        //---------------------------
        // Primary Duplicate Filters
        //---------------------------
        public bool SetDuplicatesFilter(bool bShowThoseMarkedAsDup,
                                        bool bIgnoreDiffFormats, bool bIgnoreDiffSizes,
                                        bool bIgnoreDiffExposures)
        {
            m_bShowThoseMarkedAsDup = bShowThoseMarkedAsDup;
            m_bIgnoreDiffFormats = bIgnoreDiffFormats;
            m_bIgnoreDiffSizes = bIgnoreDiffSizes;
            m_bIgnoreDiffExposures = bIgnoreDiffExposures;

            // Every call redoes the full search from scratch, so changing any one flag rebuilds
            // the whole duplicate set rather than adjusting the previous result.
            return FindAndSetDuplicates();
        }


        private bool FindAndSetDuplicates()
        {
            // handle duplicates as they have same date and time, but are not same file - they are from reimports
            bool bFoundPrimaryDups = MarkPrimaryDuplicates();

            if (bFoundPrimaryDups)
            {
                // get rid of other filters, especially if we unmarked any duplicates
                m_folderDataView.ClearFolderFilter();

                // use is_a_duplicate since that is where we will drive from duplicate check box
                // outside of Duplicates class
                string strDataFilter;
                strDataFilter = "is_a_duplicate = 1";
                // duplicate_ok = 0 hides pairs the user has already accepted. The filter only
                // takes effect when bShowThoseMarkedAsDup is false.
                if (!m_bShowThoseMarkedAsDup) strDataFilter += " AND duplicate_ok = 0";

                m_folderDataView.SetDataFilter_Raw(strDataFilter);

                // Each secondary filter only clears flags and never sets new ones, so with several
                // switched on a row stays flagged only if it passes all of them.
                if (m_bIgnoreDiffFormats)   SecondaryFilters(enumFilterType.FileFormats);
                if (m_bIgnoreDiffSizes)     SecondaryFilters(enumFilterType.FileSizes);
                if (m_bIgnoreDiffExposures) SecondaryFilters(enumFilterType.Exposures);
            }

            return bFoundPrimaryDups;
        }


        /// <summary>
        /// Clears is_a_duplicate on every image row, then flags any two neighbours in date and time
        /// order that match exactly. Returns true if at least one pair was flagged.
        /// </summary>
        private bool MarkPrimaryDuplicates()
        {
            bool bFoundSome = false;

            DataView allDataView = new DataView(m_folderDataView.m_fullDataSet.Tables["images"]);
            // The view is built on the full table without a filter, so rows hidden from the user
            // are still reset and compared.
            allDataView.RowFilter = "";  // we are going to mark all those we need, so cannot have a filter right now!!!

            // sort so date and time are toghether
            allDataView.Sort = "date_taken DESC, date_taken_time DESC";
            int numRows = allDataView.Count;

            bool bIsDup = false;
            int i = 0;
            for (; i < numRows; i++ )
            {
                // Stale flags from an earlier run are cleared first. Without this, a row that no
                // longer matches would stay flagged.
                allDataView[i]["is_a_duplicate"] = 0;
            }

            // compare each row to the proceeding row
            for (i = 0; i < numRows - 1; i++)
            {
                bIsDup = false; 
                // Rows with an empty date, or a date string starting with "00", have no usable
                // capture time and never pair up. This keeps every undated image from matching
                // every other one.
                if (allDataView[i]["date_taken"].ToString().StartsWith("00") || allDataView[i]["date_taken"].ToString() == ""
                || allDataView[i + 1]["date_taken"].ToString().StartsWith("00") || allDataView[i + 1]["date_taken"].ToString() == "")
                {
                    // cannot be duplicates since they do not have a date taken
                }
                else
                {
                    // Folder rows can carry a date too, but a folder is never paired with
                    // anything, not even with another folder.
                    if (allDataView[i]["is_a_folder"].ToString() == "1" || allDataView[i+1]["is_a_folder"].ToString() == "1")
                    {
                        // cannot be folder that has same date as file!
                    }
                    else
                    {
                        if (allDataView[i]["date_taken"].ToString() == allDataView[i + 1]["date_taken"].ToString()
                            && allDataView[i]["date_taken_time"].ToString() == allDataView[i + 1]["date_taken_time"].ToString())
                        {
                            bIsDup = true;
                        }
                        if (bIsDup)
                        {
                            // Both rows of the pair are flagged. In a run of three equal times,
                            // rows 0-1 and 1-2 are matched, so all three end up flagged.
                            allDataView[i]["is_a_duplicate"] = 1;
                            allDataView[i + 1]["is_a_duplicate"] = 1;
                            bFoundSome = true;
                        }
                    }
                }
            }


            return bFoundSome;
        }


        //---------------------------
        // Secondary Duplicate Filters
        //---------------------------
        enum enumFilterType { FileFormats = 0, FileSizes, Exposures };
        /// <summary>
        /// Re-sorts the visible duplicates so that equal times with equal secondary values sit next
        /// to each other. Then any flagged row not found in such a pair is cleared.
        /// </summary>
        private void SecondaryFilters(enumFilterType filterType)
        {
            // primary duplicates have been found - now refine list based on secondary filter

            //---------------------------- 
            // sort based on filter type
            //----------------------------
            switch (filterType)
            {
                case enumFilterType.FileFormats:
                    // use "FileType instead of format since that is what datagrid is on.
                    m_folderDataView.SortBy("date_taken, date_taken_time, FileType");
                    break;
                case enumFilterType.FileSizes:
                    m_folderDataView.SortBy("date_taken, date_taken_time, width, height");
                    break;
                case enumFilterType.Exposures:
                    m_folderDataView.SortBy("date_taken, date_taken_time, strexposure, straperture, iso, f_number");
                    break;
            }

            List<int> listStillADuplicate = new List<int>();
            FindSecondaryOnlyDuplicates(filterType, listStillADuplicate);

            // now, we need to mark those that do not meet our extra criteria as NOT duplicates for now
            MarkSecondaryDuplicates(listStillADuplicate);
        }


        /// <summary>
        /// Walks the sorted view in groups of neighbouring rows with the same date and time. It
        /// collects img_id of rows whose secondary value equals that of the next row. Ids are added
        /// once each in the loop, but the final-pair check can add an id a second time.
        /// </summary>
        private void FindSecondaryOnlyDuplicates(enumFilterType filterType, List<int> listStillADuplicate)
        {
            //---------------------------------
            // sort is already applied above
            // go through and find dataview 
            //---------------------------------
            int numRows = m_folderDataView.m_folderDataView.Count;
            string strCurrDT = string.Empty;
            string strNextDT = string.Empty;
            string strCurrDataValue = string.Empty;
            string strNextDataValue = string.Empty;

            // The loop stops two short of the end because the pair of the last two rows is handled
            // separately below. With 3 rows, only i = 0 runs here and rows 1-2 are checked
            // afterwards.
            for (int i = 0; i < numRows - 2; i++)
            {
                GetDateValues(ref strCurrDT, ref strNextDT, i);
                GetDataValues(filterType, ref strCurrDataValue, ref strNextDataValue, i);

                // Steps through a run of equal times. The inner i++ means the outer for then skips
                // a row past where the run ended.
                while (strCurrDT == strNextDT && i < numRows - 2)
                {
                    //...we have a set with matching dates and times
                    if (strCurrDataValue == strNextDataValue)
                    {
                        // they are the same!
                        int img_id_1 = Convert.ToInt32(m_folderDataView.m_folderDataView[i]["img_id"]);
                        int img_id_2 = Convert.ToInt32(m_folderDataView.m_folderDataView[i + 1]["img_id"]);

                        if (listStillADuplicate.IndexOf(img_id_1) == -1)
                            listStillADuplicate.Add(img_id_1);
                        if (listStillADuplicate.IndexOf(img_id_2) == -1)
                            listStillADuplicate.Add(img_id_2);
                    }
                    i++;
                    GetDateValues(ref strCurrDT, ref strNextDT, i);
                    GetDataValues(filterType, ref strCurrDataValue, ref strNextDataValue, i);

                }
            }


            // With fewer than 2 rows there is no pair to check, so nothing is added.
            if (numRows > 1)
            {
                // if we have more than 1, we need to check last two (since loop above is one shy of num rows
                GetDateValues(ref strCurrDT, ref strNextDT, numRows - 2);
                GetDataValues(filterType, ref strCurrDataValue, ref strNextDataValue, numRows - 2);

                if (strCurrDT == strNextDT && strCurrDataValue == strNextDataValue)
                {
                    // we have a dup here
                    listStillADuplicate.Add(Convert.ToInt32(m_folderDataView.m_folderDataView[numRows - 2]["img_id"]));
                    listStillADuplicate.Add(Convert.ToInt32(m_folderDataView.m_folderDataView[numRows - 1]["img_id"]));
                }
            }
        }


        private void GetDateValues(ref string strCurrDT, ref string strNextDT, int i)
        {
            // Date and time are joined with '-' so the pair compares as one string, for example
            // "2010-05-01" and "12:30:00" become "2010-05-01-12:30:00".
            strCurrDT = m_folderDataView.m_folderDataView[i]["date_taken"].ToString()
                        + '-' + m_folderDataView.m_folderDataView[i]["date_taken_time"].ToString();
            strNextDT = m_folderDataView.m_folderDataView[i + 1]["date_taken"].ToString()
                        + '-' + m_folderDataView.m_folderDataView[i + 1]["date_taken_time"].ToString();
        }


        /// <summary>
        /// Builds the comparison key for the chosen filter. Fields are joined with '-', so a width
        /// of 640 and a height of 480 give "640-480". Exposure uses four fields, so all four must
        /// match.
        /// </summary>
        private void GetDataValues(enumFilterType filterType, 
                                   ref string strCurrDataValue, ref string strNextDataValue,
                                   int i)
        {
            switch (filterType)
            {
                case enumFilterType.FileFormats:
                    // use "FileType instead of format since that is what datagrid is on.
                    strCurrDataValue = m_folderDataView.m_folderDataView[i]["FileType"].ToString();   
                    strNextDataValue = m_folderDataView.m_folderDataView[i + 1]["FileType"].ToString();    
                    break;
                case enumFilterType.FileSizes:
                    strCurrDataValue = m_folderDataView.m_folderDataView[i]["width"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i]["height"].ToString();
                    strNextDataValue = m_folderDataView.m_folderDataView[i + 1]["width"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i + 1]["height"].ToString();
                    break;
                case enumFilterType.Exposures:
                    strCurrDataValue = m_folderDataView.m_folderDataView[i]["strexposure"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i]["straperture"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i]["iso"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i]["f_number"].ToString();
                    strNextDataValue = m_folderDataView.m_folderDataView[i + 1]["strexposure"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i + 1]["straperture"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i + 1]["iso"].ToString()
                                        + "-" + m_folderDataView.m_folderDataView[i + 1]["f_number"].ToString();
                    break;
            }
        }


        private void MarkSecondaryDuplicates(List<int> listStillADuplicate)
        {
            // The row filter is cleared before the flags change, so rows don't drop out of the
            // view while it is being used. SetFilter below puts a filter back on.
            m_folderDataView.m_folderDataView.RowFilter = "";
            // Only rows flagged by the primary pass are checked here. A row is cleared unless its
            // img_id was gathered by the secondary pass.
            DataRow[] dbRows = m_folderDataView.m_fullDataSet.Tables["images"].Select("is_a_duplicate = 1");
            
            foreach (DataRow dbRow in dbRows)
            {
                if (listStillADuplicate.IndexOf(Convert.ToInt32(dbRow["img_id"])) == -1)
                    dbRow["is_a_duplicate"] = 0;
            }
            
            m_folderDataView.SetFilter();
        }



    }

}
