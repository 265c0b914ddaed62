/*
 * Holds fixed thumbnail sizes, a rasterization setting and lists of lowercase, dot-prefixed file
 * extensions, grouped by media kind for upload and for web preview. The two combined lists at the
 * end are built once, when the class is first used. Each is made by chaining LINQ Union over the
 * per-kind arrays, which keeps first-seen order and drops exact duplicates.
 */
using System.Linq;

namespace com.rendaria.lorroria.dao
{
    public class Constants
    {
        /// <summary>
        /// Small thumbnails are 95 by 71 pixels; large ones are 384 by 288, a 4:3 ratio.
        /// </summary>
        public static readonly int SMALL_THUMB_WIDTH = 95;
        public static readonly int SMALL_THUMB_HEIGHT = 71;
        public static readonly int LARGE_THUMB_WIDTH = 384;
        public static readonly int LARGE_THUMB_HEIGHT = 288;
        public static readonly int RASTERIZATION_RESOLUTION = 144;

        /// <summary>
        /// The same two extensions are repeated in WebVectorExtensions, so both upload and preview
        /// treat them as vectors.
        /// </summary>
        public static readonly string[] UploadVectorExtensions = {".eps", ".ai"};

        //uses the raster loader
        public static readonly string[] UploadImageExtensions = {".3xf", ".awd", ".bay", ".brt", ".brk", ".bw", ".cal", ".cam",
            ".cals", ".crw", ".cr2", ".dcr", ".dcs", ".dng", ".dpx", ".erf", ".fpx", ".fxr", ".fxs", ".fxd", ".ico",
            ".iff", ".gif", ".jpg", ".jpeg", ".jpe", ".kdc", ".lv", ".mbm", ".mrw", ".nef", ".pbm", ".pef", ".ptx", ".pgm",
            ".pnm", ".ppm", ".psp", ".dcx", ".pcd", ".png", ".pdd", ".pic", ".pict", ".pct", ".psd", ".tga", ".bmp", ".dib",
            ".wmf", ".emf", ".orf", ".pmp", ".raf", ".ras", ".raw", ".rgb", ".rgba", ".sfw", ".srf", ".sr2", ".tif",
            ".tiff", ".thm", ".wbmp", ".wbm", ".xbm", ".xcf", ".xpm", ".xwd", ".hdp", ".wdp", ".fff"};

        //video http://mplayerwin.sourceforge.net/en/formats.html supported formats
        public static readonly string[] UploadVideoExtensions = {
            ".aaf", ".3gp", ".3g2", ".asf", ".avchd", ".avi", ".cam", ".dsh", ".flv", ".m1v", ".m2v", ".fla", ".m4v",
            ".mkv", ".mov", ".mp4", ".mpg", ".wrap", ".mng", ".mpeg", ".mxf", ".nsv", ".ogg", ".svi", ".swf", ".wmv"};

        //audio http://mplayerwin.sourceforge.net/en/formats.html supported formats
        public static readonly string[] UploadAudioExtensions = {
            ".aiff", ".aac", ".alac", ".flac", ".gsm", ".iklax", ".ivs", ".m4a", ".m4p", ".mmf", ".mp3", ".mpc", ".msv",
            ".mxp4", ".ogg", ".tta", ".vox", ".wav", ".wma"
        };

        //for upload AND display:: pdf
        public static readonly string[] UploadOtherExtension = {".pdf"};

        /// <summary>
        /// Every entry here also appears in UploadVideoExtensions; the web audio list below is
        /// likewise a subset of the upload audio list.
        /// </summary>
        public static readonly string[] WebVideoExtensions = {
            ".aaf", ".3gp", ".3g2", ".asf", ".flv", ".fla", ".m4v",
            ".mov", ".mp4",  ".ogg", ".swf"};

        //there could be more but these are the most common
        public static readonly string[] WebAudioExtensions = {
            ".flac", ".m4a", ".mp3", ".wav", ".wma"
        };

        //these are the web loadable images
        public static readonly string[] WebImageExtensions = {
            ".jpg", ".jpeg", ".gif", ".bmp", ".png", ".png24"};

        //tell the web server to load these as vectors
        public static readonly string[] WebVectorExtensions = {".eps", ".ai"};

        /// <summary>
        /// Static initializers run in textual order, so this array must stay below every list it
        /// combines; placed above them, the sources would still be null when Union runs. .png24 is
        /// the one preview entry found in no upload list.
        /// </summary>
        public static string[] WebPreviewExtensions = WebImageExtensions.Union(WebVideoExtensions).ToArray()
            .Union(WebAudioExtensions).ToArray().Union(WebVectorExtensions).ToArray()
            .Union(UploadOtherExtension).ToArray(); //pdf is a web extension

        /// <summary>
        /// Union uses ordinal, case-sensitive string equality, so .ogg (video and audio) and .cam
        /// (image and video) appear once each, while an entry such as .OGG would count as separate.
        /// </summary>
        public static string[] UploadExtensions = UploadImageExtensions.Union(UploadVideoExtensions).ToArray()
            .Union(UploadAudioExtensions).ToArray().Union(UploadVectorExtensions).ToArray()
            .Union(UploadOtherExtension).ToArray(); //pdf is a web extension
    }
}
