using System;
using System.IO;
using System.Web;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// File operations on Windows, run as the configured user when ImpersonationEnabled is "true".
    /// </summary>
    public class WinFileUtils : FileUtils {
        private static T Impersonated<T>(Func<T> operation) {
            if (!impEnabled.Equals("true"))
                return operation();
            ImpersonationManager manager = new ImpersonationManager();
            manager.ImpersonateUser(impDomain, impUser, impPassword);
            try {
                return operation();
            } finally {
                manager.StopImpersonation();
            }
        }

        public override void CopyNetworkFiles(string sourceFile, string destinationFile) {
            Impersonated(() => { File.Copy(sourceFile, destinationFile); return true; });
        }

        public override void CreateSubfolder(string parentFullPath, string folderName) {
            string path = Path.Combine(parentFullPath, folderName);
            if (DirectoryExists(path))
                throw new DBGFolderExistsException(path);
            Impersonated(() => Directory.CreateDirectory(path));
        }

        public override bool Exists(string fullPath) {
            return Impersonated(() => File.Exists(fullPath));
        }

        public override bool DirectoryExists(string fullPath) {
            return Impersonated(() => Directory.Exists(fullPath));
        }

        public override void ReadFileIntoStream(string filePath, HttpResponse response) {
            Impersonated(() => {
                FileInfo file = new FileInfo(filePath);
                response.ContentType = MimeType.Get(file.Extension, "application/octet-stream");
                response.AddHeader("Content-Length", file.Length.ToString());
                response.WriteFile(file.FullName);
                response.Flush();
                return true;
            });
        }
    }
}
