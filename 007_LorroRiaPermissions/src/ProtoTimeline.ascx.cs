/*
 * Builds a timeline JSON string from images whose taken date is later than DateTime.MinValue and
 * that have GPS data, one entry each. TimelineJson holds a JavaScript placeholder until DataBind,
 * run while the control is visible and Images is set, calls GenerateTimelineJson.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class ProtoTimeline : System.Web.UI.UserControl
    {
        
        private IList<ImageDBG> images;

        public IList<ImageDBG> Images
        {
            get { return images; }
            set { images = value;}
        }

        #region IControl Members

        public string TimelineJson
        {
            get
            {
                return timelineJson;
            }
        }

        /// <summary>
        /// This default is a JavaScript statement rather than JSON, and it stays in place if
        /// generation never runs.
        /// </summary>
        private string timelineJson = "var locations = [];";

        public void GenerateTimelineJson(IList<ImageDBG> images)
        {
            
             var iEImagesWithDateTime = images.Where(x => x.ImageInfo.DateTaken != null && x.ImageInfo.DateTaken>DateTime.MinValue);

             timelineJson = "{\"timeline\": { \"type\":\"default\", \"headline\":\"Headline\", \"date\": [";



             int i = 0;
             foreach (var imgDss in iEImagesWithDateTime)
             {
                 if(imgDss.ImageGPS != null)
                 {

                     // The counter i counts only the entries written, so commas fall between them:
                     // three qualifying images give {..},{..},{..}.
                     if(i > 0)
                     {
                         timelineJson += ",";
                     }
                     // The date is written as year,month,day, hour,minute,second without zero
                     // padding (14:05:09 ends in "14,5,9"), and endDate repeats the same instant.
                     timelineJson += "{\"startDate\":\"" + imgDss.ImageInfo.DateTaken.Value.Year + "," + imgDss.ImageInfo.DateTaken.Value.Month + "," + imgDss.ImageInfo.DateTaken.Value.Day + ", " +
                     imgDss.ImageInfo.DateTaken.Value.Hour + "," + imgDss.ImageInfo.DateTaken.Value.Minute + "," + imgDss.ImageInfo.DateTaken.Value.Second + "\",";

                     timelineJson += "\"endDate\":\"" + imgDss.ImageInfo.DateTaken.Value.Year + "," + imgDss.ImageInfo.DateTaken.Value.Month + "," + imgDss.ImageInfo.DateTaken.Value.Day + ", " +
                     imgDss.ImageInfo.DateTaken.Value.Hour + "," + imgDss.ImageInfo.DateTaken.Value.Minute + "," + imgDss.ImageInfo.DateTaken.Value.Second + "\",";

                     // JavaScriptStringEncode escapes quotes and backslashes so the description
                     // and file name stay inside their string literals.
                     timelineJson += "\"text\": \"" + HttpUtility.JavaScriptStringEncode(imgDss.ImageInfo.Description) + "\",";
                     timelineJson += "\"headline\": \"" + HttpUtility.JavaScriptStringEncode(imgDss.FileName) + "\",";
                     timelineJson += "\"asset\": { \"media\":\"/Download.aspx?thumb=0&id=" + imgDss.Id + "&fooltimelinejs=jpg\"}";

                     timelineJson += "}";


                     i++;
                 }
             }

             timelineJson += "] } }";
            
        }

        /// <summary>
        /// Declared without override, so this hides Control.DataBind and runs only when called
        /// through a ProtoTimeline reference.
        /// </summary>
        public void DataBind()
        {
            if (Visible)
            {
                if (images != null)
                {
                    GenerateTimelineJson(images);
                }
            }
        }

        #endregion
    }
}
