/*
 * Names a group of permissions, with a description, a sort value, a folder and its Permission
 * list. Equality compares Id, GroupName, GroupDescription and GroupSort, and GetHashCode mixes the
 * same four. Two unsaved groups (Id 0) with equal texts are therefore equal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class PermissionGroup
    {
        public virtual int Id { get; set; }
        public virtual string GroupName { get; set; }
        public virtual string GroupDescription { get; set; }
        /// <summary>
        /// GroupSort is a string, so any ordering by it is textual: "10" comes before "9".
        /// </summary>
        public virtual string GroupSort { get; set; }

        public virtual Folder Folder { get; set; }

        public virtual IList<Permission> Permissions { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as PermissionGroup);
        }

        public virtual bool Equals(PermissionGroup obj)
        {
            if (obj == null) return false;

            // Folder and Permissions take no part in equality, so groups that differ only in those
            // compare equal.
            if (!Equals(GroupName, obj.GroupName)) return false;
            if (!Equals(GroupDescription, obj.GroupDescription)) return false;
            if (!Equals(GroupSort, obj.GroupSort)) return false;
            if (!Equals(Id, obj.Id)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = (result * 397) ^ (GroupName != null ? GroupName.GetHashCode() : 0);
                result = (result * 397) ^ (GroupDescription != null ? GroupDescription.GetHashCode() : 0);
                result = (result * 397) ^ (GroupSort != null ? GroupSort.GetHashCode() : 0);
                return result;
            }
        }
    }
}
