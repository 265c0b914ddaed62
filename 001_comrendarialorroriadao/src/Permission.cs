/*
 * Holds one permission as an NHibernate entity; its members are virtual so NHibernate can proxy
 * them for lazy loading. Equality and hashing use only Id, PermissionCode, PermissionName and
 * PermissionType. Folder, VirtualSet, FolderPermission, PermissionGroup and the role list never
 * affect whether two instances match.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace com.rendaria.lorroria.dao {
  [Serializable]
  public class Permission {
    public virtual int Id { get; set; }

    public virtual string PermissionCode { get; set; }

    public virtual string PermissionName { get; set; }

    public virtual string PermissionType { get; set; }

    public virtual Folder Folder { get; set; }

    public virtual VirtualSet VirtualSet { get; set; }

    public virtual FolderPermission FolderPermission { get; set; }

    public virtual PermissionGroup PermissionGroup { get; set; }

    public virtual IList<RolePermission> RolesWithPermission { get; set; }
    #region Object Overrides

    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) return true;

      return Equals(obj as Permission);
    }

    /// <summary>
    /// Compares the four scalar fields in turn and stops at the first difference. A null argument
    /// gives false, and so does a non-Permission passed in through Equals(object), since the cast
    /// turns it into null.
    /// </summary>
    public virtual bool Equals(Permission obj) {
      if (obj == null) return false;
      if (!Equals(PermissionCode, obj.PermissionCode)) return false;
      if (!Equals(PermissionName, obj.PermissionName)) return false;
      if (!Equals(PermissionType, obj.PermissionType)) return false;
      if (!Equals(Id, obj.Id)) return false;

      return true;
    }

    public override int GetHashCode() {
      // Each step multiplies the running value by 397 and XORs in the next field's hash, with null
      // strings adding 0. Unchecked lets the multiplication wrap instead of throwing on overflow.
      // The hash covers the same fields as Equals, so equal permissions hash alike.
      unchecked {
        int result = 1;
        result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
        result = (result * 397) ^ (PermissionCode != null ? PermissionCode.GetHashCode() : 0);
        result = (result * 397) ^ (PermissionName != null ? PermissionName.GetHashCode() : 0);
        result = (result * 397) ^ (PermissionType != null ? PermissionType.GetHashCode() : 0);
        return result;
      }
    }

    #endregion
  }
}
