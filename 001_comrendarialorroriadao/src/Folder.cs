using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace com.rendaria.lorroria.dao
{    
    /// <summary>
    /// Folder row in a hierarchy. Paths use backslash separators, and every path helper below
    /// expects at least one backslash in FullPath.
    /// </summary>
    [Serializable]
    public class Folder
    {        
        /*
         * id					bigint (20) NOT NULL auto_increment,
			b_inherit_permissions		boolean,
			folder_fullpath			varchar(64000),
			folder_state			varchar(64000),
			parent_folder_id		bigint(20),
			permissions_parent_id		bigint(20),
         */

        private int _id;
        private string _fullPath;
        private Folder _parentFolder;
        private IList<Folder> _subFolders;
        private string _folderState;
        private Folder _rootFolder;
        private Folder _permissionsFolder;
        private IList<Permission> _permissions;


        /**
     * Return the id
     * @return the id
     */
        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }


        /**
         * Return the fully qualified path of this folder
         * @return the fully qualified path of this folder
         */
        public virtual string FullPath
        {
            get { return _fullPath; }
            set { _fullPath = value; }
        }
        
        /**
         * The base name of this folder
         * @return The base name of this folder
         */
        public virtual string Name
        {
            // Text after the last backslash. If there is no backslash, LastIndexOf gives -1, so
            // the whole path is returned. Example: "C:\pics\trips" gives "trips".
            get { return FullPath.Substring(FullPath.LastIndexOf("\\") + 1); }
        }
        
        /**
         * Return the root path that this folder is beneath.  This is determined by comparing
         * the foldername with the RootFolder and removing the RootFolder name.
         * @return The root path.
         */
        public virtual string RootPath
        {
            get 
            {
                // An explicit RootFolder wins, and its own name is dropped. Example: root
                // "C:\pics\gallery" gives "C:\pics". Without one, the parent chain is walked up to
                // the top folder, which drops its own name. A path with no backslash makes
                // Substring throw.
                if (RootFolder != null)
                {
                    return RootFolder.FullPath.Substring(0, RootFolder.FullPath.LastIndexOf("\\"));
                }
                else
                {
                    if (ParentFolder != null)
                    {
                        return ParentFolder.RootPath;
                    }
                    else
                    {
                        return FullPath.Substring(0, FullPath.LastIndexOf("\\"));
                    }
                }
            }
        }
        
        /**
         * Return the folder path relative to the root path.
         * @return The folder path relative to the root path.
         */
        public virtual string ShortPath
        {
            // Replace removes every occurrence of RootPath, not only the leading one. Example:
            // "C:\pics\gallery\a" with RootPath "C:\pics" gives "\gallery\a".
            get { return FullPath.Replace(RootPath, ""); }
        }

        /**
         * Return a count of the number of subfolders that this folder has.
         * @return the number of subfolders that this folder has.
         */
        public virtual int SubfoldersCount
        {
            // A null collection counts as zero. On a lazily loaded collection this read may hit
            // the database.
            get { if (Subfolders != null) { return Subfolders.Count; } else { return 0; } }
        }

        /** 
        * Return the parentFolder
        * @return the parentFolder
        */
        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual Folder ParentFolder
        {
            // The ignore attributes keep the parent, child, root and permission back-references
            // out of XML, JSON and data-contract output, which would otherwise follow the parent
            // and child links in a loop.
            get { return _parentFolder; }
            set { _parentFolder = value; }
        }

        /** 
        * Return the subFolders
        * @return the subFolders
        */
        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual IList<Folder> Subfolders
        {
            get { return _subFolders; }
            set { _subFolders = value; }
        }

        /**
         * Return the folderState
         * @return the folderState
         */
        public virtual string FolderState
        {
            get { return _folderState; }
            set { _folderState = value; }
        }

        /** 
        * Return the rootFolder
        * @return the rootFolder
        */
        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual Folder RootFolder
        {
            get { return _rootFolder; }
            set { _rootFolder = value; }
        }


        /** 
    * Return the permissionsFolder
    * @return the permissionsFolder
    */
        [ScriptIgnore]
        [XmlIgnore]
        [IgnoreDataMember]
        public virtual Folder PermissionsFolder
        {
            get { return _permissionsFolder; }
            set { _permissionsFolder = value; }
        }

        /** 
        * Return the permissions
        * @return the permissions
        */
        [ScriptIgnore]
        [IgnoreDataMember]
        [XmlIgnore]
        public virtual IList<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        /**
         * Return a list of the permissions for this folder.  If the permissionsFolder is set,
         * return those permissions; otherwise return this folder's permissions.
         */
        [IgnoreDataMember]
        [XmlIgnore]
        [ScriptIgnore]
        public virtual IList<Permission> InheritedPermissions
        {
            get
            {
                IList<Permission> i = null;
                // PermissionsFolder takes precedence, and its list is returned as it is, without
                // merging this folder's own list. The result is null when the chosen list is null.
                if (PermissionsFolder != null)
                {
                    i = PermissionsFolder.Permissions;
                }
                else
                {
                    i = Permissions;
                }
                return i;
            }
        }


        /**
    * Tests two instances for equality.  Checks the following attributes:
    * id
    * fullpath
    * 
    * If any of these are not true returns false.
    * @param obj
    * @return 
    * 
    * 		id					bigint (20) NOT NULL auto_increment,
			folder_fullpath			varchar(64000),		
    */
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as Folder);
        }


        public virtual bool Equals(Folder obj)
        {

            if (obj == null)
                return false;

            // Equality is Id plus FullPath only. Two unsaved folders with Id 0 and the same path
            // are equal.
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(FullPath, obj.FullPath))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            int i = 1;
            // Hashes the same fields Equals compares. Changing Id or FullPath while the folder
            // sits in a hashed collection strands it under its old hash.
            i = i * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
            i = i * 397 ^ (FullPath != null ? FullPath.GetHashCode() : 0);
            return i;
        }
    }
}
