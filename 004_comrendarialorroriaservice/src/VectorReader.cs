/*
 * Extends PicReader so that metadata still comes from the base class's ExifLib read, while
 * thumbnails are rasterized with Ghostscript through GsDocConverter into a temporary folder. The
 * constructor picks that folder once: the web app's files/tempDownload during a request,
 * files/tempDownload under the application base directory otherwise, and the system temp folder if
 * the chosen directory does not exist.
 */
using System;
using com.rendaria.lorroria.dao;
using System.IO;
using com.rendaria.lorroria.util;
using System.Reflection;
using System.Web;

namespace com.rendaria.lorroria.service
{
    public class VectorReader : PicReader
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        string tempFolder = string.Empty;

        /// <summary>
        /// base(filename) runs first, so ExifLib has already read the file before the temp folder
        /// is chosen.
        /// </summary>
        public VectorReader(string filename)
            : base(filename)
        {
            if (HttpContext.Current != null)
            {
                tempFolder = HttpContext.Current.Server.MapPath("~/files/tempDownload/");
            }
            else
            {
                tempFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files/tempDownload/");
            }
            if (!Directory.Exists(tempFolder))
            {
                tempFolder = Path.GetTempPath();
            }
            log.Debug("Temporary Directory for VectorReader: " + tempFolder);
        }

        /// <summary>
        /// The thumbnail size and resolution come from Constants instead of PicReader's fixed pixel
        /// sizes. Ghostscript and IO failures are logged, and an ImageThumb with unset thumbnail
        /// data is returned rather than null as in PicReader. Other exceptions propagate after
        /// cleanup.
        /// </summary>
        public override ImageThumb ReadThumbs(string filename, ImageDBG img)
        {
            ImageThumb thumb = new ImageThumb(img);


            // Works on a randomly named copy so Ghostscript never touches the source file; the
            // copy and the thumbnails are deleted when done.
            string tempFilename = Path.Combine(tempFolder, Path.GetRandomFileName());
            // The copy is made before the try block, so a failure here propagates and nothing is
            // deleted.
            File.Copy(filename, tempFilename);
            string smallThumb = Path.Combine(tempFolder, Path.GetRandomFileName());
            string largeThumb = Path.Combine(tempFolder, Path.GetRandomFileName());
            try
            {
                GsDocConverter gsConverter = new GsDocConverter();
                gsConverter.ConvertToJpeg(tempFilename, smallThumb, true,
                    Constants.RASTERIZATION_RESOLUTION,
                    Constants.SMALL_THUMB_WIDTH, Constants.SMALL_THUMB_HEIGHT, true);
                gsConverter.ConvertToJpeg(tempFilename, largeThumb, true,
                    Constants.RASTERIZATION_RESOLUTION,
                    Constants.LARGE_THUMB_WIDTH, Constants.LARGE_THUMB_HEIGHT, true);
                thumb.LargeThumb = File.ReadAllBytes(largeThumb);
                thumb.SmallThumb = File.ReadAllBytes(smallThumb);

                thumb.LargeThumbSize = thumb.LargeThumb.Length;
                thumb.SmallThumbSize = thumb.SmallThumb.Length;
            }
            catch (GhostscriptException gex)
            {
                log.Warn("Failed to create thumbnails with ghostscript for file " + tempFilename, gex);
            }
            catch (IOException iex)
            {
                log.Warn("Failed to create thumbnails with ghostscript for file " + tempFilename, iex);
            }
            finally
            {
                // File.Delete ignores paths that do not exist, so cleanup still works when
                // conversion never wrote the thumbnails.
                File.Delete(tempFilename);
                File.Delete(smallThumb);
                File.Delete(largeThumb);
            }
            return thumb;
        }

    }
}
