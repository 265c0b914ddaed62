/*
 * Holds one role as an NHibernate entity, linked to users and permissions through RoleUser and
 * RolePermission rows. Equality and hashing use Id, RoleName, RoleType and Description. IsDefault
 * and both lists are left out, so two roles that differ only in IsDefault compare equal.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace com.rendaria.lorroria.dao {
  [Serializable]
  public class Role {

    public virtual int Id { get; set; }

    public virtual string RoleName { get; set; }

    public virtual string RoleType { get; set; }

    public virtual string Description { get; set; }

    public virtual IList<RoleUser> UsersInRole { get; set; }

    public virtual IList<RolePermission> RolePermissions { get; set; }
    
    public virtual bool IsDefault { get; set; }
    #region Object Overrides

    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) return true;

      return Equals(obj as Role);
    }

    /// <summary>
    /// Returns false for null, which is also what Equals(object) passes on when the argument is not
    /// a Role.
    /// </summary>
    public virtual bool Equals(Role obj) {
      if (obj == null) return false;
      if (!Equals(RoleName, obj.RoleName)) return false;
      if (!Equals(RoleType, obj.RoleType)) return false;
      if (!Equals(Description, obj.Description)) return false;
      if (!Equals(Id, obj.Id)) return false;

      return true;
    }

    public override int GetHashCode() {
      unchecked {
        
        int result = 1;
        // Uses the same 397 multiply-and-XOR scheme as Permission, over exactly the fields Equals
        // compares, so equal roles give equal hashes.
        result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
        result = (result * 397) ^ (RoleName != null ? RoleName.GetHashCode() : 0);
        result = (result * 397) ^ (RoleType != null ? RoleType.GetHashCode() : 0);
        result = (result * 397) ^ (Description != null ? Description.GetHashCode() : 0);
        return result;
      }
    }

    #endregion
  }
}
