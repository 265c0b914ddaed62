/*
 * Builds a JSON array of map markers from images that carry usable GPS coordinates, for a user
 * control to emit into its page. Callers set Images and call DataBind, which fills LocationsJson
 * only when the control is visible and Images is set. Otherwise LocationsJson keeps its default
 * script text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.dao;
using log4net;

namespace LorroRiaPermissions.Controls
{
    public class MapView : System.Web.UI.UserControl
    {
        /// <summary>
        /// Holds a full script statement until GenerateLocationsJson replaces it with a bare array.
        /// </summary>
        private string locationsJson = "var locations = [];";
        private IList<ImageDBG> images;
        public IList<ImageDBG> Images
        {
            get { return images; }
            set { images = value; }
        }

        public string LocationsJson
        {
            get
            {
                return locationsJson;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {   
        }

        public void GenerateLocationsJson(IList<ImageDBG> images)
        {
            // Starts from empty on every call, so earlier results never accumulate; an empty or
            // fully filtered list yields "[]".
            locationsJson = "";
            locationsJson += "[";
            int i = 0;
            double parse;
            foreach (ImageDBG img in images)
            {
                // Skips images whose latitude or longitude is missing, empty or not parseable as a
                // double, so only numeric text is written unquoted.
                if (img.ImageGPS != null && img.ImageGPS.Longitude != null && !img.ImageGPS.Longitude.Equals("")
                    && img.ImageGPS.Latitude != null && !img.ImageGPS.Latitude.Equals("")
                    && double.TryParse(img.ImageGPS.Latitude, out parse)
                    && double.TryParse(img.ImageGPS.Longitude, out parse))
                {
                    // Counts only written entries, so a skipped first image leaves no leading
                    // comma.
                    if (i > 0)
                    {
                        locationsJson += ",";
                    }
                    // For Id 5, lat "45.1", long "7.6" and FileName "a.jpg", this appends
                    // {"id":5,"lat":45.1,"long":7.6,"title":"a.jpg"} and a line break.
                    locationsJson +=
                        "{\"id\":" + img.Id + ",\"lat\":" + img.ImageGPS.Latitude + ",\"long\":"
                            + img.ImageGPS.Longitude + ",\"title\":\"" + HttpUtility.JavaScriptStringEncode(img.FileName) + "\"}\r\n";
                    i++;
                }
                    
             } 
            
            locationsJson += "]";
        }

        public void DataBind()
        {
            // Hidden controls skip generation and keep their previous LocationsJson.
            if (Visible)
            {
                if (images != null)
                {
                    this.GenerateLocationsJson(images);                                                              
                }  
            }
        }
    }
}
