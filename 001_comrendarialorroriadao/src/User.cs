/*
 * Holds a user account as an NHibernate entity. Its data annotations drive validation and display
 * labels for form input. Roles are reached through RoleUser rows in UserRoles. Equality and
 * hashing cover identity, login, password, folder, contact, notes and active fields, but not
 * Token, IsTemporaryPassword, ConfirmPassword, ImapUploadFolder or the role list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace com.rendaria.lorroria.dao {
  [Serializable]
  public class User {
    public virtual int Id { get; set; }

    [Required]
    [Display(Name = "Username:")]
    public virtual string LogicalId { get; set; }

    public virtual string Folder { get; set; }

    /// <summary>
    /// Accepts 4 to 100 characters. In the message, {0} becomes the display name and {2} the
    /// minimum length, giving "The Password: must be at least 4 characters long."
    /// </summary>
    [StringLength(100, ErrorMessage = "The {0} must be at least {2} characters long.", MinimumLength = 4)]
    [Required]
    [DataType(DataType.Password)]
    [Display(Name = "Password:")]
    public virtual string Password { get; set; }

    /// <summary>
    /// UserMapping maps no column for this property, so it is never stored. It exists only so input
    /// can be validated against Password.
    /// </summary>
    [Display(Name = "Confirm password:")]
    [Required]
    [DataType(DataType.Password)]
    public virtual string ConfirmPassword { get; set; }

    [Required]
    [Display(Name = "Full name:")]
    public virtual string Name { get; set; }

    [Required]
    [Display(Name = "Email Address:")]
    public virtual string Email { get; set; }

    public virtual string Token { get; set; }

    public virtual bool IsActive { get; set; }

    public virtual bool IsTemporaryPassword { get; set; }

    public virtual string Notes { get; set; }

    public virtual Folder ImapUploadFolder { get; set; }

    /// <summary>
    /// Excluded from XML, JavaScriptSerializer and data-contract serialization, so serialized users
    /// carry no roles and serializing never touches the lazy list.
    /// </summary>
    [XmlIgnore]
    [ScriptIgnore]
    [IgnoreDataMember]
    public virtual IList<RoleUser> UserRoles { get; set; }

    /// <summary>
    /// Appends the email in parentheses with no space before them. For example, Name "A" and Email
    /// "b" give "A(b)". A null or empty Email gives Name alone, and a null Name becomes an empty
    /// string.
    /// </summary>
    public virtual string FullNameWithEmail {
      get {
        return Name + (string.IsNullOrEmpty(Email) ? "" : "(" + Email + ")");
      }
    }
    #region Object Overrides

    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) return true;

      return Equals(obj as User);
    }

    /// <summary>
    /// Checks eight fields and returns false at the first mismatch, including Password and
    /// IsActive. Two loads of the same row are unequal once either copy changes one of those
    /// fields.
    /// </summary>
    public virtual bool Equals(User obj) {
      if (obj == null) return false;
      if (!Equals(Name, obj.Name)) return false;
      if (!Equals(Notes, obj.Notes)) return false;
      if (!Equals(LogicalId, obj.LogicalId)) return false;
      if (!Equals(Password, obj.Password)) return false;
      if (!Equals(Folder, obj.Folder)) return false;
      if (!Equals(Email, obj.Email)) return false;
      if (!Equals(IsActive, obj.IsActive)) return false;
      if (!Equals(Id, obj.Id)) return false;

      return true;
    }

    public override int GetHashCode() {
      unchecked {
        var result = 1;
        result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
        result = (result * 397) ^ (LogicalId != null ? LogicalId.GetHashCode() : 0);
        result = (result * 397) ^ (Name != null ? Name.GetHashCode() : 0);
        result = (result * 397) ^ (Password != null ? Password.GetHashCode() : 0);
        result = (result * 397) ^ (Folder != null ? Folder.GetHashCode() : 0);
        result = (result * 397) ^ (Notes != null ? Notes.GetHashCode() : 0);
        result = (result * 397) ^ (Email != null ? Email.GetHashCode() : 0);
        // The bool always adds its hash, unlike the nullable fields above, which add 0 when null.
        result = (result * 397) ^ IsActive.GetHashCode();
        return result;
      }
    }

    #endregion
  }

}
