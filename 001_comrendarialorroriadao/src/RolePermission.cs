/*
 * Holds one link row between a Role and a Permission, with an optional description. Two links
 * match when Id, Description and both ends are equal.
 */
using System;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace com.rendaria.lorroria.dao {
  [Serializable]
  public class RolePermission {
    public virtual int Id { get; set; }

    public virtual Role Role { get; set; }

    public virtual Permission Permission { get; set; }

    public virtual string Description { get; set; }

    #region Object Overrides

    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) return true;

      return Equals(obj as RolePermission);
    }

    public virtual bool Equals(RolePermission obj) {
      if (obj == null) return false;
      // Role and Permission are compared with their own Equals, so two separate instances with
      // equal scalar fields count as the same end.
      if (!Equals(Role, obj.Role)) return false;
      if (!Equals(Permission, obj.Permission)) return false;
      if (!Equals(Description, obj.Description)) return false;
      if (!Equals(Id, obj.Id)) return false;

      return true;
    }

    public override int GetHashCode() {
      unchecked {
        int result = 1;
        // Role and Permission hash only their scalar fields. Hashing a link therefore never walks
        // back into their link lists, and no recursion occurs.
        result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
        result = (result * 397) ^ (Role != null ? Role.GetHashCode() : 0);
        result = (result * 397) ^ (Permission != null ? Permission.GetHashCode() : 0);
        result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
        return result;
      }

    }

    #endregion
  }
}
