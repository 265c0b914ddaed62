/*
 * Serves image files for download or preview by numeric id, checking folder or set permissions
 * first unless unauthorized downloads are switched on in configuration. Page_Load reads the query
 * string; thumb=1 or thumb=2 goes to serveThumbnailBySize, which returns stored thumbnail bytes or
 * a media-type placeholder PNG. Other requests load the image record with its related rows and
 * choose one of four outputs: a scaled preview from the temp download folder, the original file
 * streamed through the platform file utilities, an "unsupported" image or an error image. All
 * database access goes through the per-request NHibernate session opened at the start of each
 * request.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.IO;
using com.rendaria.lorroria.util;
using com.rendaria.lorroria.dao;
using log4net;
using System.Configuration;


namespace LorroRiaPermissions
{
    public partial class Download : System.Web.UI.Page
    {
        //Static reference to log4net
        private static readonly ILog log = log4net.LogManager.GetLogger(
    System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// True unless the AllowUnauthorizedDownloads setting is exactly "true", ignoring case; a
        /// missing, blank or other value such as "yes" keeps permission checks on. Being static, it
        /// is read once per application domain, so a changed setting takes effect only after a
        /// restart.
        /// </summary>
        protected static bool securedownload = String.IsNullOrWhiteSpace(ConfigurationManager.AppSettings["AllowUnauthorizedDownloads"]) || ConfigurationManager.AppSettings["AllowUnauthorizedDownloads"].ToLower() != "true";

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // Only the literal value "1" counts for preview and SI; "true" or "01" leave the
                // flag false.
                bool isPreview = Request.QueryString["preview"] != null && Request.QueryString["preview"].Equals("1");
                bool isSIDownload = Request.QueryString["SI"] != null && Request.QueryString["SI"].Equals("1");
                int size = 0;
                // Convert.ToInt32 throws on non-numeric text such as thumb=abc, and the outer
                // catch logs that and rethrows it; an absent thumb gives 0, which means the full
                // image.
                size = Request.QueryString["thumb"] != null ? Convert.ToInt32(Request.QueryString["thumb"]) : 0;

                if (Request.QueryString["id"] != null && !Request.QueryString["id"].Equals(""))
                {
                    // -1 marks an id that could not be parsed; the later check lets only values of
                    // 0 or more through.
                    int imageId = -1;

                    try
                    {
                        // A parse failure is logged at Debug and swallowed, so id=abc or id=-3
                        // leaves the request without any output rather than a 404.
                        imageId = int.Parse(Request.QueryString["id"]);
                    }
                    catch (Exception exc)
                    {
                        log.Debug("Error trying to download the file: " + exc.Message);
                    }

                    // Thumbnail sizes return early, so the full-image query and the permission
                    // checks below apply only to other thumb values.
                    if (imageId > -1)
                    {
                        // Return some thumbnail
                        if (size == 1)
                        {
                            serveThumbnail(imageId);
                            return;
                        }
                        // Return the large size thumbnail
                        else if (size == 2)
                        {
                            serveLargeThumbnail(imageId);
                            return;
                        }

                        // Continue with full image serving

                        log.Debug("Downloading image. ID:" + imageId);
                        // Inner joins to every related table mean an image whose related rows are
                        // missing comes back as null, as though it did not exist.
                        ImageDBG image = NHibernateManager.FluentSession.CreateCriteria<ImageDBG>()
                        .CreateAlias("ImageLog", "il", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("ImageInfo", "ii", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("ImageGPS", "igps", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("ImageIPTC", "iptc", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("ImageAttributes", "ia", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("ImageKeywords", "ik", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .CreateAlias("FullTextSearch", "fts", NHibernate.SqlCommand.JoinType.InnerJoin)
                        .Add(NHibernate.Criterion.Restrictions.Eq("Id", imageId))
                        .UniqueResult<ImageDBG>();

                        // Scaled previews are written to and served from this temp folder, which
                        // the application cleans up periodically.
                        String serverTempPath = HttpContext.Current.Server.MapPath("/files/tempDownload");
                        log.Debug("Downloading image. ServerPath:" + serverTempPath);
                        String localFile = null;
                        // Stays null when the record is missing; that case falls through to the
                        // error image below instead of a 404.
                        String fileName = image != null ? image.FileName : null;
                        bool isOriginal = false;

                        if (image != null)
                        {
                            // The two permission blocks are mutually exclusive: previews need
                            // folder.preview, and full downloads need folder.download. In each
                            // block, rights granted through a set are checked only when the folder
                            // right is missing.
                            if (securedownload && isPreview != false)
                            {
                                if (!WebUserContext.IsAllowedTo(image.Folder.Id, "folder.preview"))
                                {
                                    if (!WebUserContext.IsAllowedViaSets(image, "set.images.preview"))
                                    {
                                        Response.StatusCode = 403;
                                        // Sends the 403 along with the Unauthorized page; the
                                        // return guards the rest of the method.
                                        Server.Transfer("~/Unauthorized.aspx");
                                        return;
                                    }
                                }
                            }

                            if (securedownload && !isPreview)
                            {
                                if (!WebUserContext.IsAllowedTo(image.Folder.Id, "folder.download"))
                                {
                                    if (!WebUserContext.IsAllowedViaSets(image, "set.images.download"))
                                    {
                                        Response.StatusCode = 403;
                                        Server.Transfer("~/Unauthorized.aspx");
                                        return;
                                    }
                                }
                            }

                            if (isPreview)
                            {
                                String extension = Path.GetExtension(image.FileName);
                                // An extension that is missing, or not in the preview list, gets
                                // the "unsupported" image instead of a preview.
                                if (extension != null && !extension.Equals(String.Empty) && Constants.WebPreviewExtensions.Contains(extension.ToLower()))
                                {
                                    // Vector formats are rendered at 1024×768 with the preview
                                    // flag passed through, while ordinary web images pass false.
                                    // Both can return null or empty when no file can be produced.
                                    if (Constants.WebVectorExtensions.Contains(extension.ToLower()))
                                        localFile = FileUtils.GetPlatformFileUtils().GetDownloadFileName(image.ImageLocation,
                                            image.ImageLog.LastFileModification, image.FileName, serverTempPath, 1024, 768, isPreview);

                                    else if (Constants.WebImageExtensions.Contains(extension.ToLower()))
                                        localFile = FileUtils.GetPlatformFileUtils().GetDownloadFileName(image.ImageLocation,
                                            image.ImageLog.LastFileModification, image.FileName, serverTempPath, 1024, 768, false);

                                    else
                                        isOriginal = true;
                                }
                                else
                                {
                                    // Served as a normal attachment, because localFile is
                                    // non-empty when it reaches the output code.
                                    localFile = HttpContext.Current.Server.MapPath("/files/error_unsupported.gif");
                                    fileName = "error_unsupported.gif";
                                }

                            }
                            else
                                isOriginal = true;
                        }

                        //for fullsize can return null if original file for some reason is not accessible
                        log.Debug("Downloading image. LocalFilePath:" + localFile);

                        // isOriginal is set only inside the image != null branch, so image is
                        // never null here.
                        if (isOriginal)
                            fileName = image.FileName;
                        else if (localFile == null || localFile.Equals(""))
                        {
                            // Reached when no preview file was produced or when no image record
                            // exists. SI requests get their own error picture, so for id=5&SI=1
                            // with no record the response is error_download_SI.gif.
                            if (isSIDownload)
                            {
                                localFile = HttpContext.Current.Server.MapPath("/files/error_download_SI.gif");
                                fileName = "error_download_SI.gif";
                            }
                            else
                            {
                                localFile = HttpContext.Current.Server.MapPath("/files/error_download.gif");
                                fileName = "error_download.gif";
                            }
                        }

                        if (!String.IsNullOrWhiteSpace(localFile) || isOriginal)
                        {
                            Response.Clear();
                            // The name is quoted so that file names containing spaces survive in
                            // the header.
                            Response.AddHeader("Content-Disposition", "attachment; filename=\"" + fileName + "\"");
                            log.Debug("Downloading image. 'Content-Disposition', 'attachment; filename=\"" + fileName + "\"");

                            if (!isOriginal)
                            {
                                System.IO.FileInfo file = new System.IO.FileInfo(localFile);
                                // The MIME type comes from the extension of the local file, not of
                                // the stored name, falling back to application/octet-stream for
                                // unknown extensions.
                                Response.ContentType = MimeType.Get(file.Extension, "application/octet-stream");
                                Response.AddHeader("Content-Length", file.Length.ToString());
                                // TransmitFile sends the file straight from disk without loading
                                // it into memory; Content-Length above is taken from the same
                                // file.
                                Response.TransmitFile(localFile);
                                Response.Flush();
                            }
                            else
                            {
                                // Originals are read from the image's storage location by the
                                // platform file utilities and written into the response, so no
                                // Content-Length or content type is set here.
                                FileUtils.GetPlatformFileUtils().ReadFileIntoStream(image.ImageLocation,
                                    Response);
                            }

                            // Close ends the connection once the body is written, so nothing else
                            // on the page renders into the download.
                            Response.Close();


                        }
                        else
                        {
                            if (isPreview)
                            {
                                localFile = HttpContext.Current.Server.MapPath("/files/error_download.gif");

                                // Only logs the chosen error image; nothing is written to the
                                // response on this path.
                                log.Debug("Downloading image. Error Download:" + localFile);
                            }
                            else
                            {
                                Response.StatusCode = 404;
                                Server.Transfer("~/errors/Error404.aspx");
                            }
                        }
                    }
                }
                else
                {
                    // An id parameter that is missing or empty gets the 404 page.
                    Response.StatusCode = 404;
                    Server.Transfer("~/errors/Error404.aspx");
                }
            }
            catch (Exception except)
            {
                // Logs at Debug and rethrows, so the error still reaches ASP.NET error handling.
                log.Debug("Error in Download.aspx. Message: " + except.Message);
                throw except;
            }
        }

        /// <summary>
        /// Small thumbnail, used for thumb=1.
        /// </summary>
        private void serveThumbnail(int imageId)
        {
            serveThumbnailBySize(imageId, false);
        }

        /// <summary>
        /// Large thumbnail, used for thumb=2.
        /// </summary>
        private void serveLargeThumbnail(int imageId)
        {
            serveThumbnailBySize(imageId, true);
        }

        /// <summary>
        /// Returns stored thumbnail bytes as JPEG, or a PNG placeholder matched to the media type
        /// when the chosen size is missing or empty.
        /// </summary>
        private void serveThumbnailBySize(int imageId, bool isLarge)
        {
            // Needs only preview rights, from the folder or else from a set. When the record is
            // not found, the check is skipped and the lookup below continues.
            if (securedownload)
            {
                ImageDBG image = NHibernateManager.FluentSession.Get<ImageDBG>(imageId);
                if (image != null && !WebUserContext.IsAllowedTo(image.Folder.Id, "folder.preview"))
                {
                    if (!WebUserContext.IsAllowedViaSets(image, "set.images.preview"))
                    {
                        Response.StatusCode = 403;
                        Server.Transfer("~/Unauthorized.aspx");
                        return;
                    }
                }
            }

            // Thumbnails are stored in their own record under the same id as the image.
            ImageThumb thumb = NHibernateManager.FluentSession.Get<ImageThumb>(imageId);
            byte[] thumbBinary;
            String contentType = MimeType.Get("jpg");
            String postfix = ".jpg";

            // Falls back when there is no thumbnail record, or when the byte array for the
            // requested size is null or has length 0. The other size may still exist.
            if (thumb == null || (isLarge ? thumb.LargeThumb : thumb.SmallThumb) == null || (isLarge ? thumb.LargeThumb : thumb.SmallThumb).Length == 0)
            {
                // Placeholders are chosen in order: audio, then video, then PDF, then the generic
                // image placeholder.
                ImageDBG img = NHibernateManager.FluentSession.Get<ImageDBG>(imageId);
                contentType = MimeType.Get("png");
                postfix = ".png";
                if (img.IsAudio)
                {
                    thumbBinary = System.IO.File.ReadAllBytes(Server.MapPath("/img/audio-thumb.png"));
                }
                else if (img.IsVideo)
                {
                    thumbBinary = System.IO.File.ReadAllBytes(Server.MapPath("/img/video-thumb.png"));
                }
                else if (img.IsPdf)
                {
                    thumbBinary = System.IO.File.ReadAllBytes(Server.MapPath("/img/pdf-thumb.png"));
                }
                else
                {
                    // default thumbnail to be used when no thumbnail exists
                    thumbBinary = System.IO.File.ReadAllBytes(Server.MapPath("/img/image-thumb.png"));
                }
            }
            else
            {
                if (isLarge)
                {
                    thumbBinary = thumb.LargeThumb;    
                }
                else
                {
                    thumbBinary = thumb.SmallThumb;
                }                
            }

            //set the download headers
            Response.Clear();
            // The download name is "l", then the id, then the extension; for example, id 42
            // without a stored thumbnail gives l42.png.
            Response.AddHeader("Content-Disposition", "attachment; filename=\"l" + imageId + postfix + "\"");
            Response.AddHeader("Content-Length", thumbBinary.Length.ToString());
            Response.ContentType = contentType;

            //serve the image
            Response.Flush();
            // Headers are flushed before the bytes are written, and the second flush pushes out
            // the body before the connection closes.
            Response.BinaryWrite(thumbBinary);
            Response.Flush();
            Response.Close();
        }
    }
}
