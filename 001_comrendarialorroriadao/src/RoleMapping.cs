/*
 * Maps Role to the roles table, including the is_default flag.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao {
  public class RoleMapping : ClassMap<Role> {

    public RoleMapping() {
      Table("roles");
      Id(x => x.Id, "id");
      Map(x => x.RoleName, "role_name");
      Map(x => x.RoleType, "role_type");
      Map(x => x.Description, "description");
      Map(x => x.IsDefault, "is_default");
      // Both lists are inverse, keyed by role_id and lazily loaded. All-delete-orphan means
      // deleting a role also deletes its permission and user link rows.
      HasMany(x => x.RolePermissions).KeyColumn("role_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();
      HasMany(x => x.UsersInRole).KeyColumn("role_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();
    }
  }
}
