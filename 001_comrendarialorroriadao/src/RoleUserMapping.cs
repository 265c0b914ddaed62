/*
 * Maps RoleUser to the role_users table and joins in its role and user.
 */
using FluentNHibernate.Mapping;
using System.Linq;

namespace com.rendaria.lorroria.dao {
  public class RoleUserMapping : ClassMap<RoleUser> {

    public RoleUserMapping() {
      Table("role_users");
      Id(x => x.Id, "id");
      Map(x => x.Description, "description");

      References(x => x.Role)
            .Class(typeof(Role))
            .Fetch.Join()
            .Column("role_id");

      // The user foreign key column is user_key, the same column User.UserRoles uses as its key.
      // It refers to User.Id, which is stored in users_key.
      References(x => x.User)
            .Class(typeof(User))
            .Fetch.Join()
            .Column("user_key");
    }
  }
}
