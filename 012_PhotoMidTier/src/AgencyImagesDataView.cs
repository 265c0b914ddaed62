/*
 * Narrows an in-memory view of the agency image table to the images that match a set of search
 * criteria. Init loads the full data set and wraps its AgencyImages table in a DataView.
 * SetDataFilter stores the criteria, and BuildDataFilterString turns them into a grouped SQL query
 * run through the data access layer; the returned image ids become an "img_id in (...)" row
 * filter. That filter is kept in m_strDataFilter, either replacing the previous one or ANDed onto
 * it for search-within-results, and SetFilter pushes it to the view. Init must run before SortBy,
 * which does not check for a null view.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Globalization;
using PhotoGlobalsComplex;
using PhotoGlobals;
using PhotoHelpers;
using PhotoDataAccess;

namespace PhotoMidTier
{
    public class AgencyImagesDataView
    {
        /// <summary>
        /// Null until Init succeeds; SetFilter checks for that, the other members do not.
        /// </summary>
        public DataView m_AgencyImagesDataView = null;
        public DataSet m_fullDataSet = null;

        private AgencyImagesInfo m_filterAgencyImagesInfo = new AgencyImagesInfo();
        /// <summary>
        /// The row filter currently applied; an empty string makes the DataView show every row. It
        /// builds up across searches when search-within-results is on.
        /// </summary>
        private string m_strDataFilter = "";

        private DataAccess m_dataAccess = new DataAccess();

        private const string FDV_OR = " OR ";
        private const string FDV_AND = " AND";

        public AgencyImagesDataView()
        {
        }

        public void Init()
        {
            // Any exception while loading leaves both fields as they were, which is null on the
            // first call.
            try
            {
                m_fullDataSet = m_dataAccess.BuildAgencyImagesDataSet();
                // The view reads only the table named "AgencyImages", so the data set must contain
                // a table with that name.
                m_AgencyImagesDataView = new DataView(m_fullDataSet.Tables["AgencyImages"]);
            }
            catch
            {

            }
        }

        public string GetCurrDataFilter()
        {
            return m_strDataFilter;
        }

        public void SortBy(string strSortBy)
        {
            m_AgencyImagesDataView.Sort = strSortBy;
        }

        public void ClearDataFilter()
        {
            // Clearing to "" removes all row filtering, so the view shows the whole table again.
            m_strDataFilter = "";
            SetFilter();
        }

        public void SetDataFilter(AgencyImagesInfo agencyImagesInfo, bool bSearchWithinCurrResults)
        {
            // The query runs at once inside BuildDataFilterString, and the new filter is applied
            // to the view before this method returns.
            m_filterAgencyImagesInfo = agencyImagesInfo;

            //We treat the Search Results Page differently...
            //basically the m_strDataFilter variable gets set twice...
            BuildDataFilterString(bSearchWithinCurrResults);

            //..and visually we have 2 different images lists
            SetFilter();
        }

        public void AppendDataFilter(string strFolder)
        {
        }

        /// <summary>
        /// When searching within results, a non-empty new filter is ANDed onto the stored one. For
        /// example, stored "img_id in (1,2)" and new "img_id in (2,3)" give "(img_id in (1,2)) and
        /// (img_id in (2,3))", leaving only image 2. Otherwise the new filter replaces the stored
        /// one outright.
        /// </summary>
        private void SetSearchWithinCurrResults(bool bSearchWithinCurrResults, string strFilter)
        {
            if (bSearchWithinCurrResults)
            {
                if (strFilter == "")
                {
                    strFilter = m_strDataFilter; /* we have to add it here, otherwise we lose our search total -- in other words...
                                                 "if you say 'search within results', then..."                        */
                }
                else
                {
                    if (m_strDataFilter == "")
                    {
                        m_strDataFilter = strFilter;
                    }
                    else
                    {
                        m_strDataFilter = "(" + m_strDataFilter + ") and (" + strFilter + ")";
                    }
                }
            }
            else
            {
                m_strDataFilter = strFilter;
            }
        }

        //used when a new tag is used - thus causing the current data view to change as tag category associations 
        //may have changed
        public void RefreshExistingFilters()
        {
            // Reassigns the same RowFilter so the view re-evaluates the rows now in the table; the
            // id list itself is not rebuilt from the database.
            SetFilter();
        }

        /// <summary>
        /// Build the filter to be used in the DataView object.
        /// </summary>
        private void BuildDataFilterString(bool bSearchWithinCurrResults)
        {
            string strFilter = "";
            string strImageFilter = "";
            string strAgencyIds = "";
            string strCurrStatus = "";

            AgencyImagesInfo tmpAgencyImagesInfo = m_filterAgencyImagesInfo;
            string strLogic = "";
            // Only consulted when prefixing the status clause; the agency and status clauses are
            // joined with a fixed AND further down.
            if (SettingsNonPersistent.AndVsOrFilter)
            {
                strLogic = " and ";
            }
            else
            {
                strLogic = " or ";
            }

            int iCnt = 0;

            // *) Pictures
            int iIdCnt = tmpAgencyImagesInfo.iaAgencyIds.Count;
            string strTmp;
            // A list of agency ids takes precedence over the single iAgencyId. Ids 3 and 7 produce
            // "agency_id in (3,7)", and the counter leaves out the comma after the last id. The
            // single id is skipped when it equals Globals.NULL_Folder__Images_ID.
            if (iIdCnt > 0)
            {
                strAgencyIds += "agency_id in (";
                foreach (int iTmpImageId in tmpAgencyImagesInfo.iaAgencyIds)
                {
                    strTmp = Convert.ToString(iTmpImageId);
                    strAgencyIds += strTmp;
                    if (++iCnt < iIdCnt)
                    {
                        strAgencyIds += ",";
                    }
                }
                strAgencyIds += ")";
            }
            else if (tmpAgencyImagesInfo.iAgencyId != Globals.NULL_Folder__Images_ID)
            {
                strAgencyIds += "agency_id in (";
                strAgencyIds += tmpAgencyImagesInfo.iAgencyId;
                strAgencyIds += ")";
            }

            // Same pattern for statuses: the list wins over iCurrStatus, and -1 in iCurrStatus
            // means no status criterion.
            iIdCnt = tmpAgencyImagesInfo.iaStatusIds.Count;
            string strTmpStatus;
            if (iIdCnt > 0)
            {
                if (strCurrStatus != "") { strCurrStatus += strLogic; }
                strCurrStatus += "curr_status in (";
                iCnt = 0;
                foreach (int iTmpImageId in tmpAgencyImagesInfo.iaStatusIds)
                {
                    strTmpStatus = Convert.ToString(iTmpImageId);
                    strCurrStatus += strTmpStatus;
                    if (++iCnt < iIdCnt)
                    {
                        strCurrStatus += ",";
                    }
                }
                strCurrStatus += ")";
            }
            else if (tmpAgencyImagesInfo.iCurrStatus != -1)
            {
                strCurrStatus += "curr_status in (";
                strCurrStatus += tmpAgencyImagesInfo.iCurrStatus;
                strCurrStatus += ")";
            }

            // A range counts as active when its low and high bounds add up to more than zero, so
            // leaving both at 0 turns it off. For example, dTtlAmt 10 and dTtlAmtHigh 50 yield
            // HAVING sum(ttl_amt) >= 10 AND sum(ttl_amt) <= 50 per img_id.
            bool bSumNumRanges = (tmpAgencyImagesInfo.dTtlAmt + tmpAgencyImagesInfo.dTtlAmtHigh > 0) ? true : false;
            bool bSumNumRanges2 = (tmpAgencyImagesInfo.iTtlQty + tmpAgencyImagesInfo.iTtlQtyHigh > 0) ? true : false;

            bool bAgencyIds = (strAgencyIds.Length > 0) ? true : false;
            bool bCurrStatus = (strCurrStatus.Length > 0) ? true : false;

            string strWhereLocation = "";
            string strWhereLocationPhrase = "";
            // With agency ids 3,7 and status 2 this produces " WHERE agency_id in (3,7) AND
            // curr_status in (2)". With neither, strWhereLocation stays empty and no WHERE clause
            // is added.
            if (bAgencyIds || bCurrStatus)
            {
                strWhereLocation = " WHERE ";
                if (bAgencyIds && bCurrStatus)
                {
                    strWhereLocation += strAgencyIds + " AND " + strCurrStatus;
                }
                else if (bAgencyIds)
                {
                    strWhereLocation += strAgencyIds;
                }
                else if (bCurrStatus)
                {
                    strWhereLocation += strCurrStatus;
                }
            }

            if (bSumNumRanges && bSumNumRanges2)
            {
                // Amounts are formatted with the invariant culture so the SQL always uses a dot as
                // the decimal separator; the int quantities use default formatting.
                strWhereLocationPhrase += " GROUP BY img_id HAVING (sum(ttl_amt) >= " + tmpAgencyImagesInfo.dTtlAmt.ToString(CultureInfo.InvariantCulture) + 
                    " AND sum(ttl_amt) <= " + tmpAgencyImagesInfo.dTtlAmtHigh.ToString(CultureInfo.InvariantCulture) + ")" + 
                    " AND (sum(ttl_qty) >= " + tmpAgencyImagesInfo.iTtlQty + 
                    " AND sum(ttl_qty) <= " + tmpAgencyImagesInfo.iTtlQtyHigh + ")";
            }
            else if (bSumNumRanges)
            {
                strWhereLocationPhrase += " GROUP BY img_id HAVING sum(ttl_amt) >= " + tmpAgencyImagesInfo.dTtlAmt.ToString(CultureInfo.InvariantCulture) +
                    " AND sum(ttl_amt) <= " + tmpAgencyImagesInfo.dTtlAmtHigh.ToString(CultureInfo.InvariantCulture);
            }
            else if (bSumNumRanges2)
            {
                strWhereLocationPhrase += " GROUP BY img_id HAVING sum(ttl_qty) >= " + tmpAgencyImagesInfo.iTtlQty +
                    " AND sum(ttl_qty) <= " + tmpAgencyImagesInfo.iTtlQtyHigh;
            }

            // Without ranges the query selects img_id rows directly. With ranges it groups by
            // img_id, so the sums cover every matching row of the same image.
            if (!bSumNumRanges && !bSumNumRanges2)
            {
                strImageFilter = "SELECT img_id FROM agencyimages " + strWhereLocation;
            }
            else
            {
                strImageFilter = "SELECT img_id, sum(ttl_qty) AS summed_qty, sum(ttl_amt) AS summed_amt from AgencyImages";
                if (bAgencyIds || bCurrStatus) strImageFilter += strWhereLocation;

                strImageFilter += strWhereLocationPhrase;
            }


            // Runs the query and turns each returned img_id into an in-memory filter; ids 4, 9 and
            // 12 give "img_id in (4,9,12)". Ids are added in the order they come back.
            DataView dataViewImageIds = m_dataAccess.GetAgencyGroupedBy(strImageFilter, "AgencyImages");
            int iImageIdCnt = dataViewImageIds.Count;
            if (iImageIdCnt > 0)
            {
                strFilter = "img_id in (";
                iCnt = 0;
                foreach (DataRowView aDataRow in dataViewImageIds)
                {
                    string str = Convert.ToString(aDataRow["img_id"]);
                    strFilter += str;
                    if (++iCnt < iImageIdCnt)
                    {
                        strFilter += ",";
                    }
                }
                strFilter += ")";
            }
            else
            {
                // An empty string here would remove filtering and show the whole table, so an
                // impossible id keeps the view empty when nothing matches.
                strFilter = "img_id = -999"; //we need this to be false to be the operative filter..
            }

            SetSearchWithinCurrResults(bSearchWithinCurrResults, strFilter);
        }

        /// <summary>
        /// Used to set numeric ranges of the date (as long values), and also file size (as an int).
        /// </summary>
        /// <param name="strAndOr"></param>
        /// <param name="strColName"></param>
        /// <param name="lowVal"></param>
        /// <param name="highVal"></param>
        private void SetNumRange(ref string strFilter, string strAndOr, string strColName, double lowVal, double highVal)
        {
            // -1 marks an unset bound. Both set gives an inclusive range, one set gives an
            // equality test on that value, and neither appends nothing. For example, strFilter "a
            // = 1", strAndOr " and ", column "size", low 5 and high -1 give "a = 1 and size = 5".
            if (lowVal != -1 && highVal != -1)
            {
                if (strFilter != "") strFilter += strAndOr;
                strFilter +=  strColName + " >= " + lowVal
                                + " and " + strColName + " <= " + highVal;
            }
            else if (lowVal > -1 && highVal == -1)
            {
                if (strFilter != "") strFilter += strAndOr;
                strFilter += strColName + " = " + lowVal;
            }
            else if (lowVal == -1 && highVal > -1)
            {
                if (strFilter != "") strFilter += strAndOr;
                strFilter += strColName + " = " + highVal;
            }
         }


        private void SetFilter()
        {
            // Before Init the view is null, so only the string is kept; it takes effect at the
            // next SetFilter once the view exists.
            if (m_AgencyImagesDataView != null)
            {
                m_AgencyImagesDataView.RowFilter = m_strDataFilter;
            }
        }
    }
}
