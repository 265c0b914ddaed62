/*
 * Holds one link row between a Role and a User, with an optional description. Equality needs equal
 * Id, Description, Role and User.
 */
using System;
using System.Xml.Serialization;
using System.Web.Script.Serialization;

namespace com.rendaria.lorroria.dao {
  [Serializable]
  public class RoleUser {
    public virtual int Id { get; set; }

    public virtual Role Role { get; set; }
    
    public virtual User User { get; set; }

    public virtual string Description { get; set; }

    #region Object Overrides

    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) return true;

      return Equals(obj as RoleUser);
    }

    public virtual bool Equals(RoleUser obj) {
      if (obj == null) return false;
      if (!Equals(Role, obj.Role)) return false;
      // User.Equals includes Password, Notes and IsActive, so a changed password or active flag on
      // either side makes otherwise identical links unequal.
      if (!Equals(User, obj.User)) return false;
      if (!Equals(Description, obj.Description)) return false;
      if (!Equals(Id, obj.Id)) return false;

      return true;
    }

    public override int GetHashCode() {
      unchecked {
        int result = 1;
        // Same multiply-and-XOR hash as the other entities, built from the Role and User hashes
        // plus the link's own fields.
        result = (result*397) ^ (Id != 0 ? Id.GetHashCode() : 0);
        result = (result*397) ^ (Role != null ? Role.GetHashCode() : 0);
        result = (result*397) ^ (User != null ? User.GetHashCode() : 0);
        result = (result*397) ^ (Description != null ? Description.GetHashCode() : 0);
        return result;
      }

    }

    #endregion
  }
}
