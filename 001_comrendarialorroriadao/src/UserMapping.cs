/*
 * Maps User to the users table. Id goes to users_key, LogicalId to users_id, and the other fields
 * to users_-prefixed columns.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao {
  public class UserMapping : ClassMap<User> {
    public UserMapping() {
      Table("users");
      Id(x => x.Id, "users_key");
      Map(x => x.LogicalId, "users_id");
      Map(x => x.Password, "users_pw");
      Map(x => x.Folder, "users_folder");
      Map(x => x.Name, "users_name");
      Map(x => x.Notes, "users_notes");
      Map(x => x.Email, "users_email");
      Map(x => x.IsActive, "users_active");
      Map(x => x.Token, "users_token");
      Map(x => x.IsTemporaryPassword, "users_temp_password");
      // Link rows are keyed by user_key and owned by RoleUser, loaded lazily. They are deleted
      // with the user or when removed from the list.
      HasMany(x => x.UserRoles).KeyColumn("user_key").Cascade.AllDeleteOrphan().Inverse().LazyLoad();

      // The upload folder loads by join through the upload_folder_id foreign key.
      References(x => x.ImapUploadFolder)
            .Class(typeof(Folder))
            .Fetch.Join()
            .Column("upload_folder_id");
    }
  }
}
