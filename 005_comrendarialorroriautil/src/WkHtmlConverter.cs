using System;
using System.Diagnostics;
using System.IO;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// Converts HTML to PDF with the wkhtmltopdf program. Once shut down it converts no more
    /// until the application is restarted.
    /// </summary>
    public class WkHtmlConverter {
        private static bool started;
        private static bool shutDown;

        /// <summary>
        /// Returns the PDF of html, with the footer and header HTML (null for none) on each page and
        /// the given top and bottom margins (e.g. "2cm").
        /// </summary>
        public byte[] ConvertToPdf(string html, string footerHtml, string headerHtml, string marginTop, string marginBottom) {
            // Messages stay on one line: the web app passes them on as the HTTP status text.
            if (shutDown)
                throw new ObjectDisposedException(null, "The wkhtmltopdf converter has been shut down.");
            started = true;
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            try {
                // The report's images are local files (copied into files/tempDownload), which wkhtmltopdf 0.12.6 blocks unless told.
                string args = "-q --enable-local-file-access -T " + marginTop + " -B " + marginBottom;
                if (headerHtml != null)
                    args += " --header-html \"" + WriteHtml(dir, "header.html", headerHtml) + "\"";
                if (footerHtml != null)
                    args += " --footer-html \"" + WriteHtml(dir, "footer.html", footerHtml) + "\"";
                string pdf = Path.Combine(dir, "out.pdf");
                args += " \"" + WriteHtml(dir, "page.html", html) + "\" \"" + pdf + "\"";

                ProcessStartInfo info = new ProcessStartInfo(EnvironmentUtils.IsLinux ? "wkhtmltopdf" : "wkhtmltopdf.exe", args);
                info.UseShellExecute = false;
                info.RedirectStandardError = true;
                info.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
                using (Process process = Process.Start(info)) {
                    string output = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (!File.Exists(pdf))
                        throw new InvalidOperationException("wkhtmltopdf failed: " + output.Trim().Replace('\n', ' '));
                }
                return File.ReadAllBytes(pdf);
            } finally {
                Directory.Delete(dir, true);
            }
        }

        private static string WriteHtml(string dir, string name, string html) {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, html);
            return path;
        }

        /// <summary>Stops conversions; throws ObjectDisposedException when none has run yet or it is already shut down.</summary>
        public static void ShutDownPdfConverter() {
            if (!started || shutDown)
                throw new ObjectDisposedException("WkHtmlConverter");
            shutDown = true;
        }
    }
}
