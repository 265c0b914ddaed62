using System;
using System.Diagnostics;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// Rasterizes PostScript, EPS and PDF files with Ghostscript.
    /// </summary>
    public class GsDocConverter {
        /// <summary>
        /// Writes a JPEG of the document at resolution dpi: only its first page when firstPageOnly,
        /// and scaled to fit width x height pixels when fitToSize.
        /// </summary>
        public void ConvertToJpeg(string inputPath, string outputPath, bool firstPageOnly, int resolution, int width, int height, bool fitToSize) {
            string args = "-q -dSAFER -dBATCH -dNOPAUSE -sDEVICE=jpeg -r" + resolution;
            if (firstPageOnly)
                args += " -dFirstPage=1 -dLastPage=1";
            if (fitToSize)
                args += " -g" + width + "x" + height + " -dFIXEDMEDIA -dEPSFitPage -dPDFFitPage";
            args += " -sOutputFile=\"" + outputPath + "\" \"" + inputPath + "\"";

            ProcessStartInfo info = new ProcessStartInfo(EnvironmentUtils.IsLinux ? "gs" : "gswin64c.exe", args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            using (Process gs = Process.Start(info)) {
                string output = gs.StandardOutput.ReadToEnd() + gs.StandardError.ReadToEnd();
                gs.WaitForExit();
                if (gs.ExitCode != 0)
                    throw new GhostscriptException("Ghostscript failed on " + inputPath + ": " + output);
            }
        }
    }

    public class GhostscriptException : Exception {
        public GhostscriptException(string message) : base(message) {
        }
    }
}
