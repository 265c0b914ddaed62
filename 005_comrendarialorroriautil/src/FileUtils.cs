/*
 * Resolves network file paths into locally cached copies and keeps the cache folders pruned.
 * Platform subclasses supply the copying, existence checks and streaming. The static helpers turn
 * a UNC path into slash form, optionally prefixed with impersonation credentials from appSettings,
 * and rewrite its prefix through the drivemappings section. GetDownloadFileName builds timestamped
 * cache names under serverPath, copies the source in through CopyNetworkFiles only when needed,
 * and hands resizing or JPEG conversion to ImgUtil. CleanTempFolder deletes the oldest folders and
 * files according to the presettempfolders section.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Web;
using System.Text.RegularExpressions;
using System.Collections;
using System.Configuration;
using System.Reflection;

using System.Linq;
using System.Diagnostics;
using log4net;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// utility file for various file operations
    /// </summary>
    public abstract class FileUtils {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Read once when the type is first used; only the exact string "true" turns on credential
        /// prefixing in GetCanonicalSmbPath.
        /// </summary>
        protected static string impEnabled = ConfigurationManager.AppSettings["ImpersonationEnabled"];
        /// <summary>
        /// Domain, user and password are each compared with the empty string to decide which pieces
        /// go into the credential prefix.
        /// </summary>
        protected static string impDomain = ConfigurationManager.AppSettings["ImpersonationDomainName"];
        protected static string impUser = ConfigurationManager.AppSettings["ImpersonationUserName"];
        protected static string impPassword = ConfigurationManager.AppSettings["ImpersonationPassword"];

        /// <summary>
        /// Implemented per platform; GetDownloadFileName calls it to fetch the raw copy into the
        /// cache folder.
        /// </summary>
        public abstract void CopyNetworkFiles(string sourceFile, string destinationFile); 
        public abstract void CreateSubfolder(string parentFullPath, string folderName);
        public abstract bool Exists(string fullPath);
        public abstract bool DirectoryExists(string fullPath);

        /// <summary>
        /// Replaces a missing ImpersonationEnabled value with "false" so the later Equals call on
        /// impEnabled has a string to work on.
        /// </summary>
        public FileUtils() {

            if (impEnabled == null)
                impEnabled = "false";
        }

        /// <summary>
        /// Appends a backslash only when the last character is not one, so C:\temp becomes C:\temp\
        /// and C:\temp\ comes back unchanged; null yields an empty string.
        /// </summary>
        public static string EnsureBackslash(string strPath) {

            string strReturnPath;

            if (strPath == null)
                return "";

            if (!strPath.ToCharArray()[strPath.Length - 1].Equals('\\'))
                return strReturnPath = (strPath + "\\");

            return strPath;

        }

        /// <summary>
        /// Replaces only the first match by finding it with IndexOf and splicing, so "aXbX" with
        /// "X" and "Y" gives "aYbX". oldValue must occur in original; ApplyMappings ensures this
        /// with StartsWith, which also puts the match at index 0. An empty original yields empty,
        /// an empty oldValue returns original unchanged, and a null newValue counts as empty.
        /// </summary>
        public static string ReplaceFirstOccurrance(string original, string oldValue, string newValue) {
            if (string.IsNullOrEmpty(original))
                return string.Empty;

            if (string.IsNullOrEmpty(oldValue))
                return original;

            if (string.IsNullOrEmpty(newValue))
                newValue = string.Empty;

            int loc = original.IndexOf(oldValue);
            return original.Remove(loc, oldValue.Length).Insert(loc, newValue);
        }

        protected static bool IsCanonicalSmbPath(string uncpath) {
            if (uncpath.Contains("@")) {
                string[] userApass = uncpath.Split(new char[] { '@' }, StringSplitOptions.RemoveEmptyEntries);
                string usr = userApass[0];
                if (!string.IsNullOrWhiteSpace(usr)) {
                    if (usr.StartsWith("smb://")) {
                        usr = usr.Replace("smb://", "");
                    }

                    if (usr.Contains(":")) {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Converts backslashes to slashes. When impersonation is enabled and the path starts with
        /// \\ and has no credentials yet, it also puts a prefix built from domain, user and
        /// password in front of an @. With domain D, user U and password P, \\srv\share\f.txt
        /// becomes \\D:U:P@srv/share/f.txt. Without a domain the user gets no leading colon:
        /// \\U:P@srv/share/f.txt. With impersonation off the result is //srv/share/f.txt.
        /// </summary>
        protected static string GetCanonicalSmbPath(string uncpath) {
            log.Debug("Creating SMB path from: " + uncpath);
            string atstr = "";
            // Same prefix with the password masked as ****, used only in the debug log line.
            string logAtstr = "";
            if (impEnabled.Equals("true") && uncpath.StartsWith(@"\\") && !IsCanonicalSmbPath(uncpath)) {
                uncpath = "@" + uncpath.Substring(2);
                if (!impDomain.Equals("")) {
                    atstr = @"\\" + impDomain;
                } else {
                    atstr = @"\\";
                }

                if (!impUser.Equals("")) {
                    string user = impUser;
                    if (!impDomain.Equals("")) {
                        user = ":" + user;
                    }
                    atstr += user;

                    if (!impPassword.Equals("")) {
                        logAtstr = atstr + ":****";
                        atstr = atstr + ":" + impPassword;
                    } else {
                        logAtstr = atstr;
                    }
                } else {
                    logAtstr = atstr;
                }
            }
            // Only the path part is converted; the credential prefix is joined on afterwards and
            // keeps its backslashes.
            uncpath = uncpath.Replace(@"\", @"/");
            log.Debug("Resulting SMB path: " + logAtstr + uncpath);
            return atstr + uncpath;
        }

        /// <summary>
        /// Turns backslashes into slashes, then requires // and a host of word characters, dots,
        /// colons, commas, @ or hyphens. After that comes at least one share segment without : * ?
        /// &lt; &gt; | or quotes, then optional further segments and a trailing slash.
        /// \\srv\share\dir matches; //srv alone does not, since the share segment is mandatory.
        /// </summary>
        public static bool isUNCPath(string path) {
            path = Regex.Replace(path, @"\\", @"/");
            Regex rx = new Regex(@"^(//[\.:,@,\w\d-]+/[^//:*?<>|""]+)((?:/[^//:*?<>|""]+)*/?)$");

            if (rx.IsMatch(path))
                return true;
            else
                return false;
        }

        /// <param name="smbPath">
        /// path in SMB format, starting with <code>//</code>
        /// </param>
        /// <returns>
        /// the smbPath with the server/dir converted to the local mount
        /// </returns>
        protected static string ApplyMappings(string smbPath) {
            // Falls back to the unchanged path when no section exists, no mapping matches, or
            // reading the configuration fails.
            string retval = smbPath;
            log.Debug("Applying mapings to path: " + smbPath);
            try {
                MappingSection mappingSection = ConfigurationManager.GetSection("drivemappings") as MappingSection;
                if (mappingSection != null) {
                    // Mappings are tried in configuration order and the first source that is a
                    // prefix wins, so a longer prefix must come before a shorter one it extends.
                    // Source //srv/share with target /mnt/share turns //srv/share/a.jpg into
                    // /mnt/share/a.jpg.
                    foreach (MappingElement mapping in mappingSection.Mappings) {
                        if (mapping.Source != null && !mapping.Source.Equals("") &&
                            mapping.Target != null && !mapping.Target.Equals("") &&
                            smbPath.StartsWith(mapping.Source)) {
                            retval = ReplaceFirstOccurrance(smbPath, mapping.Source, mapping.Target);
                            break;
                        }
                    }
                }
            } catch (ConfigurationErrorsException se) {
                log.Warn("Failed to convert path into SMB path", se);
                return retval;
            }
            log.Debug("Mappings applied to path: " + retval);
            return retval;
        }

        //Creates/retrieves a relative path to the file to download
        // Also copies the network file if it's not in the relative path
        public string GetDownloadFileName(string dbFullPath, DateTime? lastModDate, string dbFileName, string serverPath) {
            // Zero sizes and no conversion ask for the original file.
            return GetDownloadFileName(dbFullPath, lastModDate, dbFileName, serverPath, 0, 0, false);
        }

        /// <summary>
        /// Builds names in serverPath as dbFileName_timestamp, with lastModDate formatted as
        /// yyyyMMddHHmmss, so a changed source gets a new cache name. fileLocalPath2 is the raw
        /// copy with the source extension, fileLocalPath3 uses .jpg when convertToJpeg is set, and
        /// fileLocalPath4 adds _WxH. Source x.png, dbFileName pic, 200 by 0 with conversion gives
        /// pic_T.png, pic_T.jpg and pic_T_200x0.jpg. Returns null when lastModDate or dbFileName is
        /// missing, or when creating the folder or copying fails.
        /// </summary>
        public string GetDownloadFileName(string dbFullPath, DateTime? lastModDate, string dbFileName, string serverPath, int maxWidth, int maxHeight, bool convertToJpeg) {
            //Let's create a local path out of it
            FileInfo info = new System.IO.FileInfo(dbFullPath);

            // Negative sizes become zero; a sum of zero means no resizing, and that sum is the
            // test used below.
            if (maxWidth < 0) {
                maxWidth = 0;
            }

            if (maxHeight < 0) {
                maxHeight = 0;
            }

            string fileLocalPath = null;

            if (lastModDate != null && dbFileName != null && !dbFileName.Equals("")) {
                string lastModString = ((DateTime)lastModDate).ToString("yyyyMMddHHmmss");
                string baseLocalPath = System.IO.Path.Combine(serverPath, dbFileName + "_" + lastModString);

                // if the size parameters are specified, check for a preview file
                string extension = info.Extension;
                if (convertToJpeg) {
                    extension = ".jpg";
                }

                string fileLocalPath2 = baseLocalPath + info.Extension;
                string fileLocalPath3 = baseLocalPath + extension;
                string fileLocalPath4 = baseLocalPath + "_" + maxWidth + 'x' + maxHeight + extension;

                // An existing preview of the requested size is returned without touching the
                // network.
                if (((maxWidth + maxHeight) > 0) && (File.Exists(fileLocalPath4))) {
                    return fileLocalPath4;
                }

                if (File.Exists(fileLocalPath3)) {
                    if ((maxWidth + maxHeight) == 0) { // return the converted original
                        return fileLocalPath3;
                    }
                }// else copy the original file (continue below) 

                // See if we have this file in our webapp
                if (!File.Exists(fileLocalPath3)) {
                    // if not, copy it to out local path
                    try {
                        // The raw copy is fetched only when fileLocalPath3 is absent and
                        // fileLocalPath2 is not already cached; serverPath is created first so the
                        // copy can land in a fresh folder.
                        if (!Directory.Exists(serverPath)) {
                            Directory.CreateDirectory(serverPath);
                        }
                        if (!File.Exists(fileLocalPath2)) {
                            CopyNetworkFiles(dbFullPath, fileLocalPath2);
                        }
                    } catch (Exception e) {
                        log.Warn(e.Message);  // we want to see the network errors, but not get an exception
                        log.Debug(e.StackTrace);
                        return null;  // returns null if something besides the download of the file failed.  
                    }
                }

                // Resizing, and converting when 3 is not there, always reads from the raw copy (2).
                if ((maxWidth + maxHeight) > 0 || !File.Exists(fileLocalPath3)) {
                    // The path ImgUtil returns for the resized or converted file becomes the
                    // result.
                    fileLocalPath3 = ImgUtil.GetResizedImageLocalPath(fileLocalPath2, maxWidth, maxHeight, convertToJpeg);
                }

                return fileLocalPath3;
            } else
                return fileLocalPath;
        }

        public abstract void ReadFileIntoStream(string filePath, HttpResponse response);

        /// <summary>
        /// Cleans out older files in the serverPath. Configuration settings for the max number of files and
        /// folders in the serverPath. Also allows for different values for preset folders 
        /// such as /scans.  serverpath without the preset,  i.e. /images
        /// </summary>
        public static void CleanTempFolder(string serverPath) {

            // Without a presettempfolders section both limits stay 0 and no presets exist, so
            // every subfolder of serverPath meets the deletion test.
            int maxFolders = 0;
            int foldersLeft = 0;

            ArrayList aPresetFolders = new ArrayList();

            TempFolderSection section = ConfigurationManager.GetSection("presettempfolders") as TempFolderSection;
            if (section != null) {
                maxFolders = section.MaxFolders;
                foldersLeft = section.FoldersLeft;
                foreach (FolderElement folder in section.Folders) {
                    if (folder.Name != null && !folder.Name.Equals("")) {
                        aPresetFolders.Add(folder.Name);
                    }
                }
            }

            FileInfo[] files = null;
            DirectoryInfo[] dirs = null;

            DirectoryInfo dir = new DirectoryInfo(serverPath);

            try {
                // Listing the files acts as an access check: if it fails, the error is logged and
                // no folder is touched.
                files = dir.GetFiles("*.*");
            } catch (Exception e) {
                log.Error(e.Message);
            }

            if (files != null) {

                foreach (FileInfo file in files) {
                    log.Debug(file.FullName);
                }

                // Sorted oldest first by creation time, so the loop deletes the oldest non-preset
                // folders first.
                dirs = dir.GetDirectories().OrderBy(p => p.CreationTime).ToArray<DirectoryInfo>();

                int fCount = 0;
                foreach (DirectoryInfo adir in dirs) {
                    log.Debug(adir.FullName);
                    if (aPresetFolders.Contains(adir.Name)) {
                        log.Debug("Found preset temp folder, cleaning inside: " + adir.Name);
                        countAndDelete(adir.FullName, section);
                    } else {
                        // Deletes while the non-preset count exceeds maxFolders and more than
                        // foldersLeft would remain. The preset count is the number of configured
                        // names, whether or not each folder exists. With 10 folders, 2 presets,
                        // maxFolders 5 and foldersLeft 3, 8 exceeds 5, so the five oldest go and 3
                        // remain.
                        if (((dirs.Length - aPresetFolders.Count) > maxFolders) && ((dirs.Length - fCount - aPresetFolders.Count) > foldersLeft)) {
                            log.Debug("Deleting folder: " + adir.Name);
                            adir.Delete(true);
                            fCount++;
                        }
                    }
                }
            }
        }

        private static void CreateSubFolder(String parentFullPath, String name) {
        }

        /// <summary>
        /// Deletes files in a preset folder only when more than MaxFiles exist, and then removes
        /// the oldest down to FilesLeft. With 12 files, MaxFiles 10 and FilesLeft 6, the 6 oldest
        /// are deleted. A FilesLeft at or above the count deletes nothing, and a failing delete
        /// ends the loop and is logged.
        /// </summary>
        private static void countAndDelete(String dirFullName, TempFolderSection section) {
            int maxFiles = 0;
            int filesLeft = 0;

            if (section != null) {
                maxFiles = section.MaxFiles;
                filesLeft = section.FilesLeft;
            }

            DirectoryInfo dir = new DirectoryInfo(dirFullName);
            FileInfo[] dirFiles = null;

            try {
                dirFiles = dir.GetFiles("*.*").OrderBy(p => p.CreationTime).ToArray<FileInfo>();

                if (dirFiles.Length > maxFiles) {
                    for (int i = 0; i < (dirFiles.Length - filesLeft); i++) {
                        dirFiles[i].Delete();
                    }
                }
            } catch (Exception e) {
                log.Error(e.Message);
            }
        }

        public static void ByteArrayToFile(string _FileName, byte[] _ByteArray) {
            // FileMode.Create creates the file or truncates an existing one, so the bytes replace
            // any earlier content.
            FileStream _FileStream = new FileStream(_FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            // Writes a block of bytes to this stream using data from
            // a byte array.
            _FileStream.Write(_ByteArray, 0, _ByteArray.Length);

            // close file stream
            _FileStream.Close();
        }

        /// <summary>
        /// Writes only when the file is absent or overwrite is true; otherwise the existing file is
        /// left as it is.
        /// </summary>
        public static void ByteArrayToFile(string _FileName, byte[] _ByteArray, bool overwrite) {
            if (File.Exists(_FileName) && overwrite == false) {
            } else {
                ByteArrayToFile(_FileName, _ByteArray);
            }
        }

        /// <summary>
        /// Picks the subclass from EnvironmentUtils.IsLinux and returns a new instance on each
        /// call.
        /// </summary>
        public static FileUtils GetPlatformFileUtils() {
            FileUtils picUtils = null;
            if (EnvironmentUtils.IsLinux) {
                picUtils = new UnixFileUtils();
            } else {
                picUtils = new WinFileUtils();
            }
            return picUtils;
        }
    }
}
