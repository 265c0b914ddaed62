/*
 * Holds one row of folder_permissions: a code and name pair with the Permission rows that point to
 * it. Equality and hashing use id, code and name only, so the Permissions list never affects
 * either.
 */
using System;
using System.Collections.Generic;

namespace com.rendaria.lorroria.dao
{    
    [Serializable]
    public class FolderPermission
    {
        /*
         * id						bigint(20) NOT NULL auto_increment			
		folder_permission_code			varchar(8),			
		folder_permission_name			varchar(48),
         
     */
        private int _id;
        private string _folderPermissionCode;
        private string _folderPermissionName;
        private IList<Permission> _permissions;

        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public virtual string FolderPermissionCode
        {
            get { return _folderPermissionCode; }
            set { _folderPermissionCode = value; }
        }

        public virtual string FolderPermissionName
        {
            get { return _folderPermissionName; }
            set { _folderPermissionName = value; }
        }

        public virtual IList<Permission> Permissions
        {
            get { return _permissions; }
            set { _permissions = value; }
        }

        /// <summary>
        /// The same instance returns true at once; anything that is not a FolderPermission becomes
        /// null through the as cast and ends as false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as FolderPermission);
        }

        #region IEquatable<FolderPermission> Members

        public virtual bool Equals(FolderPermission obj)
        {
            if (obj == null)
                return false;

            // Object.Equals treats two nulls as equal, so two unsaved records with null code, null
            // name and id 0 compare equal.
            if (!Object.Equals(FolderPermissionCode, obj.FolderPermissionCode))
                return false;
            if (!Object.Equals(FolderPermissionName, obj.FolderPermissionName))
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;

            return true;
        }

        #endregion

        /// <summary>
        /// Seeds with 1 and folds in each field by multiplying by 397 then XOR, with a null or zero
        /// field adding 0; all three empty gives 397, then 157609, then 62570773.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 1;
            i = i * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
            i = i * 397 ^ (FolderPermissionCode != null ? FolderPermissionCode.GetHashCode() : 0);
            i = i * 397 ^ (FolderPermissionName != null ? FolderPermissionName.GetHashCode() : 0);
            return i;
        }
    }
}
