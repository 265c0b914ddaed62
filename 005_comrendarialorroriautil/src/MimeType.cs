using System.Web;

namespace com.rendaria.lorroria.util {
    public class MimeType {
        /// <summary>
        /// MIME type of a file extension, given with or without its leading dot.
        /// </summary>
        public static string Get(string extension) {
            return Get(extension, "application/octet-stream");
        }

        /// <summary>
        /// As Get(extension), with defaultType for an extension that has no known type.
        /// </summary>
        public static string Get(string extension, string defaultType) {
            string type = MimeMapping.GetMimeMapping("file." + extension.TrimStart('.'));
            return type == "application/octet-stream" ? defaultType : type;
        }

        /// <summary>
        /// File extension (without dot) for a MIME type: its subtype, with "jpeg" written "jpg".
        /// </summary>
        public static string Extension(string mimeType) {
            string subtype = mimeType.Substring(mimeType.IndexOf('/') + 1);
            return subtype == "jpeg" ? "jpg" : subtype;
        }
    }
}
