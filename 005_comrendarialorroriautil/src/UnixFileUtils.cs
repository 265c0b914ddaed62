using System.IO;
using System.Web;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// File operations on Linux. Paths are stored Windows-style: backslashes become slashes, and a
    /// network path (//server/share/...) goes through the "drivemappings" to its local mount.
    /// </summary>
    public class UnixFileUtils : FileUtils {
        private static string LocalPath(string path) {
            path = path.Replace('\\', '/');
            return isUNCPath(path) ? ApplyMappings(path) : path;
        }

        public override void CopyNetworkFiles(string sourceFile, string destinationFile) {
            File.Copy(LocalPath(sourceFile), LocalPath(destinationFile));
        }

        public override void CreateSubfolder(string parentFullPath, string folderName) {
            string path = Path.Combine(LocalPath(parentFullPath), folderName);
            if (Directory.Exists(path))
                throw new DBGFolderExistsException(path);
            Directory.CreateDirectory(path);
        }

        public override bool Exists(string fullPath) {
            return File.Exists(LocalPath(fullPath));
        }

        public override bool DirectoryExists(string fullPath) {
            return Directory.Exists(LocalPath(fullPath));
        }

        public override void ReadFileIntoStream(string filePath, HttpResponse response) {
            FileInfo file = new FileInfo(LocalPath(filePath));
            response.ContentType = MimeType.Get(file.Extension, "application/octet-stream");
            response.AddHeader("Content-Length", file.Length.ToString());
            response.TransmitFile(file.FullName);
            response.Flush();
        }
    }
}
