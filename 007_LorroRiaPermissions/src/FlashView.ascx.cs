/*
 * Builds a new gallery folder for a Flash viewer under /files/ on each call. It copies the chosen
 * .html and .swf templates from /content/ and writes xml/images.xml, with one img entry per usable
 * image sized to fit a 600 by 475 box. Image files and thumbnails go into the shared
 * /files/wallimages folder and its thumbs subfolder. DataBind runs the generation only when the
 * control is visible and Images is set, and PathToFlashControl then holds the new folder name. A
 * failure on one image is logged and that image is skipped; any other failure is logged and the
 * writer is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using log4net;
using com.rendaria.lorroria.dao;

using System.IO;
using NHibernate.Criterion;


using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;

namespace LorroRiaPermissions
{
    public class FlashView : System.Web.UI.UserControl
    {

        private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Kept in ViewState so it survives postbacks; a null or empty value falls back to "wall",
        /// which names both template files copied below.
        /// </summary>
        public string SwfName
        {
            get
            {
                if (ViewState["swf"]==null || ViewState["swf"].ToString() == string.Empty)
                {
                    return "wall";
                }
                else
                {
                    return ViewState["swf"].ToString();
                }
            }
            set
            {
                ViewState["swf"] = value;
            }
        }
       

        private IList<ImageDBG> images;

        public IList<ImageDBG> Images
        {
            get { return images; }
            set { images = value;}
        }

        /// <summary>
        /// Set by GenerateFlashXml to the name of the folder it creates under /files/, and empty
        /// until that runs.
        /// </summary>
        public string PathToFlashControl = string.Empty;


        public void GenerateFlashXml(IList<ImageDBG> images )
        {

            TextWriter tw = null;

            try
            {
              
                // directories
                string xmlXmlDirectoryPrefix = Server.MapPath("/files/");
                string contentDirectoryPrefix = Server.MapPath("/content/");

                // The name is "flash", then _yyyyMMddHHmm_, then a GUID in "N" format (32 hex
                // digits, no dashes), so every call gets its own folder.
                PathToFlashControl = "flash" + DateTime.Now.ToString("_yyyyMMddHHmm_") + Guid.NewGuid().ToString("N");

                var di = Directory.CreateDirectory(Path.Combine(xmlXmlDirectoryPrefix, PathToFlashControl));


                var wallImagesDi = new DirectoryInfo(Path.Combine(xmlXmlDirectoryPrefix,"wallimages"));
                
                // These image folders are shared by all generated views, so they are only created
                // when absent and are never cleared.
                if (!wallImagesDi.Exists) wallImagesDi.Create();



                var wallThumbsDi = new DirectoryInfo(Path.Combine(xmlXmlDirectoryPrefix, "wallimages/thumbs"));
                
                if (!wallThumbsDi.Exists) wallThumbsDi.Create();


                var xmlDir = di.CreateSubdirectory("xml");


                // If a template file is missing, File.Copy throws and the outer catch logs it, so
                // no XML is written.
                File.Copy(Path.Combine(contentDirectoryPrefix, SwfName + ".html"), Path.Combine(di.FullName, "index.html"));
                File.Copy(Path.Combine(contentDirectoryPrefix, SwfName + ".swf"), Path.Combine(di.FullName, SwfName + ".swf"));
                
                tw = new StreamWriter(Path.Combine(xmlDir.FullName, "images.xml")); 

                tw.WriteLine(@"<?xml version=""1.0"" encoding=""UTF-8""?>");
                tw.WriteLine(@"<gallery imagesFolder=""../wallimages/"" thumbnailsFolder=""../wallimages/thumbs/"">");

                // Fitting box used only for the width and height attributes in the XML.
                int thbWidth = 600;
                int thbHeight = 475; 

                foreach(var i in images)
                {
                    try
                    {
                        // NHibernate's Load can return a proxy that throws only when used, so a
                        // missing thumbnail row fails inside the per-image catch.
                        var imgThumb = NHibernateManager.FluentSession.Load<ImageThumb>(i.Id);

                        // convert vector files to images
                        bool flgVector = false;
                        // Extensions are compared in lower case. Vector formats are flagged for
                        // conversion, and files in neither list are skipped with no XML entry.
                        if (Constants.WebVectorExtensions.Contains(i.Extension.ToLower()))
                        {
                            flgVector = true;
                        }
                        else if (!Constants.WebImageExtensions.Contains(i.Extension.ToLower()))
                        {
                            continue;
                        }

                        // Only the file name of the returned path goes into the XML, and the
                        // thumbnail below is saved under that same name in thumbs.
                        var thbPath = FileUtils.GetPlatformFileUtils().GetDownloadFileName(i.ImageLocation, i.ImageLog.LastFileModification, i.Id.ToString(), wallImagesDi.FullName, 600, 450, flgVector);

                        // save thumbnail
                        FileUtils.ByteArrayToFile(Path.Combine(wallThumbsDi.FullName, (new FileInfo(thbPath)).Name), imgThumb.LargeThumb);

                        //Compute Rtio for images format
                        float w_ratio = thbWidth/(float)(i.ImageInfo.Width);
                        float h_ratio = thbHeight / (float)(i.ImageInfo.Height);

                        // The smaller ratio fits both sides: 3000x1000 gives 0.2 and 0.475, so 0.2
                        // is used and the result is 600x200.
                        float ratio = (w_ratio < h_ratio ? w_ratio : h_ratio);

                        int thb_height, thb_width;


                        // A ratio above 1 keeps the original size instead of enlarging: 300x200
                        // gives ratios 2 and 2.375 and stays 300x200.
                        thb_height = (ratio <= 1) ? (int)((float)i.ImageInfo.Height * ratio) : i.ImageInfo.Height.Value;
                        thb_width = (ratio <= 1) ? (int)((float)i.ImageInfo.Width * ratio) : i.ImageInfo.Width.Value;


                        tw.WriteLine(string.Format(@"<img src=""{0}"" width=""{1}"" height=""{2}""/>", Path.GetFileName(thbPath), thb_width, thb_height));
                    }
                    catch(Exception ex)
                    {
                        // Only this image is dropped; the loop goes on with the next one.
                        log.Warn("Can't add image to the flash view. ID:" + i.Id + " Location: " + i.ImageLocation, ex);
                    }
                }


                tw.WriteLine("</gallery>");
                // The file is closed before the copies below so they get its full content.
                tw.Close();

                File.Copy(Path.Combine(xmlDir.FullName , "images.xml"),
                    Path.Combine(xmlDir.FullName,"images-ex.xml"));

                File.Copy(Path.Combine(xmlDir.FullName, "images.xml"),
                    Path.Combine(xmlDir.FullName, "images2.xml"));
             }
            catch(Exception ex)
            {
                // Closing again is harmless if the failure came after the close above, and it
                // releases the file if the failure came mid-loop.
                log.Warn("Can't create flash view  with images IDS: " + String.Join(",",images.Select(x=>x.Id.ToString()).ToArray()),ex);
                if (tw != null) tw.Close();
            }
        }

        #region IControl Members

        /// <summary>
        /// Declared without override, so this hides Control.DataBind and runs only when called
        /// through a FlashView reference.
        /// </summary>
        public void DataBind()
        {
            if (Visible)
            {
                if (images != null)
                {
                    GenerateFlashXml(images);
                }

            }
        }

        #endregion
    }
}
