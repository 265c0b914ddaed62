using System;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// Thrown by FileUtils.CreateSubfolder when the folder is already on disk.
    /// </summary>
    public class DBGFolderExistsException : Exception {
        public DBGFolderExistsException(string message) : base(message) {
        }
    }
}
