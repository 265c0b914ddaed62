/*
 * Wraps a Folder and decides whether the current user may see it, using the roles held by
 * UserContext. A folder counts as visible when security is off, when any of the user's role
 * permissions grants the view-folder permission on the folder's PermissionsFolder, or when any
 * subfolder is visible, checked recursively. The result is cached per instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.security;

namespace com.rendaria.lorroria.security
{
    public class UserFolder
    {
        /// <summary>
        /// Stays null until the first check, then holds the result for the rest of this instance's
        /// life.
        /// </summary>
        private Nullable<bool> isVisible = null;
        private Folder folder;
        private bool isSecure = true;
         
        public UserFolder(Folder aFolder)
        {
            folder = aFolder;
        }

        public UserFolder(Folder aFolder, bool aIsSecure)
        {
            folder = aFolder;
            isSecure = aIsSecure;
        }

        public virtual Folder Folder 
        {
            get { return folder; }
        }

        public virtual List<UserFolder> VisibleSubfolders
        {
            get
            {
                // Each call builds new wrappers that inherit this instance's isSecure flag, so
                // cached results are not reused between calls.
                return folder.Subfolders.Distinct().Select(x => new UserFolder(x, isSecure)).Where(x => x.IsVisible).ToList();
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                if(!isSecure) return true;

                if(isVisible.HasValue) return isVisible.Value;

                if (UserContext.UserRoles.SelectMany(x => x.RolePermissions).Where(x => x.Permission.FolderPermission != null && x.Permission.FolderPermission.Equals(UserContext.ViewFolderPermission) && x.Permission.Folder.Equals(this.Folder.PermissionsFolder)).Count() > 0)
                {
                    isVisible = true;
                }
                else
                {
                    if(this.Folder.Subfolders != null && this.Folder.Subfolders.Count > 0)
                    {
                        // The nested wrappers use the default isSecure value of true. Because
                        // Select is lazy, Contains stops at the first visible subfolder.
                        if (this.Folder.Subfolders.Select(x => new UserFolder(x).IsVisible).Contains(true))
                        {
                            isVisible = true;
                        }
                    }                    
                }

                // Reached with null when no grant and no visible subfolder was found, so false is
                // stored.
                if (isVisible == null) isVisible = false;
                return isVisible.Value;
            }
        }

    }
}
