/*
 * Maps paths below a configured root directory to Folder records, creating the directory on disk
 * and the database rows when missing. The root comes from the stored configuration's
 * RootDirectory, falling back to the CreateRootFolderPath application setting. GetOrCreateFolder
 * looks a folder up by its full backslash path and otherwise asks AddFolder to create it at top
 * level. AddFolder takes a parent given as "root" or a numeric folder id and creates the directory
 * through FileUtils. It then saves the Folder plus a companion ImageDBG marked as a folder; any
 * failure comes back as a FolderException.
 */
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.security;
using com.rendaria.lorroria.util;
using log4net;
using NHibernate;
using NHibernate.Criterion;
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;

namespace com.rendaria.lorroria.service
{
    public class FolderException : Exception
    {
        public FolderException(string Message)
            : base(Message)
        {
        }
    }

    public class FolderService
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ISession session;
        FileUtils utils;
        private string rootFolderPath; 

        public FolderService(ISession aSession, FileUtils futils)
        {
            session = aSession;
            utils = futils;

            // The stored RootDirectory wins; only a null or empty value falls back to the
            // application setting.
            rootFolderPath = session.Load<ConfigSettings>("DBG_Default_UI_User").RootDirectory;
            if (string.IsNullOrEmpty(rootFolderPath))
                rootFolderPath = ConfigurationManager.AppSettings.Get("CreateRootFolderPath");     
        }

        public Folder GetOrCreateFolder(string path)
        {
            return GetOrCreateFolder(path, null);
        }

        /// <summary>
        /// With root C:\Pics and path "a/b", the lookup key is C:\Pics\a\b. When it is absent, path
        /// is passed to AddFolder as the new folder's name.
        /// </summary>
        public Folder GetOrCreateFolder(string path, User user)
        {
            string fullrootpath = this.rootFolderPath;
            // Requires a non-null root path; the trailing backslash is added once so root and path
            // always join with a separator.
            if (!fullrootpath.EndsWith("\\"))
                fullrootpath += "\\";

            var foldname = (fullrootpath + path).Replace("/", "\\");

            Folder resFolder = session.CreateCriteria<Folder>()
            .Add(Restrictions.Eq("FullPath", foldname))
            .UniqueResult<Folder>();

            if (resFolder == null)
                resFolder = AddFolder("root", path, user);

            return resFolder;
        }
        /// <summary>
        /// "root" is read as id 0, so "root" and "0" both create a top-level folder under the root
        /// directory; any other non-numeric parent is rejected.
        /// </summary>
        public Folder AddFolder(string parent, string name, User user)
        {
            if (parent == null || parent.Equals(""))
                throw new FolderException("Parent folder does not exist");

            if (name == null || name.Equals("")) throw new FolderException("Folder name can not be empty");

            if (parent == "root")
                parent = "0";

            int parentid = 0;

            if (!int.TryParse(parent, out parentid))
                throw new FolderException("Invalid parent folder id");

            string rootpath = "";

            var newFolder = new Folder() { FolderState = "online" };

            if (parentid == 0)
            {
                rootpath = this.rootFolderPath;

                if (rootpath == null || rootpath.Equals(""))
                    throw new FolderException("Cannot create parent folders due to missing server settings.");

            }
            else
            {
                var parentFolder = session.Get<Folder>(parentid);

                if (parentFolder == null)
                    throw new FolderException("Parent folder does not exist.");

                // Names are compared case-sensitively among this parent's subfolders only;
                // top-level names are not checked here.
                foreach (var item in parentFolder.Subfolders)
                {
                    if (item.Name.Equals(name))
                        throw new FolderException("Folder with this name already exists at this level.");
                }

                // A subfolder inherits the parent's root folder and permissions folder.
                newFolder.ParentFolder = parentFolder;
                newFolder.RootFolder = parentFolder.RootFolder;
                newFolder.PermissionsFolder = parentFolder.PermissionsFolder;
                rootpath = parentFolder.FullPath;
            }

            if (!rootpath.EndsWith("\\"))
            rootpath += "\\";

            newFolder.FullPath = (rootpath + name).Replace("/", "\\");

            try
            {
                // The directory is created before any row is saved, so a DBGFolderExistsException
                // here becomes "Folder already exists" with nothing written to the database.
                utils.CreateSubfolder(rootpath, name);
                var folderimage = new ImageDBG();
                folderimage.ImageLocation = newFolder.FullPath;
                folderimage.Folder = newFolder;
                folderimage.IsAFolder = true;
                folderimage.ImageState = "online";

                session.Save(newFolder);
                log.Debug(String.Concat("New folder saved with ID: ", newFolder.Id));

                // When Save leaves Id at 0, the folder is reread by FullPath and that row is
                // linked to the companion image.
                if (newFolder.Id == 0) {
                    folderimage.Folder = session.CreateCriteria<Folder>()
               .Add(Restrictions.Eq("FullPath", newFolder.FullPath))
               .UniqueResult<Folder>();
                }
                session.Save(folderimage);

                // A top-level folder is reread, made its own permissions folder, and given root
                // permissions for the user, which may be null.
                if (parentid == 0)
                {
                    newFolder = session.CreateCriteria<Folder>()
                       .Add(Restrictions.Eq("FullPath", newFolder.FullPath))
                       .UniqueResult<Folder>();

                    newFolder.PermissionsFolder = newFolder;
                    session.Save(newFolder);

                    UserContext.SetRootFolderPermissions(newFolder.Id, session, true, user);
                }
            }
            catch (DBGFolderExistsException e)
            {
                log.Error("Directory already exists: ", e);
                throw new FolderException("Folder already exists");
            }
            catch (Exception e)
            {
                log.Error("Couldn't create a new subfolder: ", e);
                throw new FolderException("Could not create a new folder.");
            }
            return newFolder;
        }

        public Folder AddFolder(string parent, string name)
        {
            return AddFolder(parent, name, null);
        }
    }
}
