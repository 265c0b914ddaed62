/*
 * Maps RolePermission to role_permissions, with role_id and permission_id as foreign keys to roles
 * and permissions.
 */
using FluentNHibernate.Mapping;
using System.Linq;

namespace com.rendaria.lorroria.dao {
  public class RolePermissionMapping : ClassMap<RolePermission> {

    public RolePermissionMapping() {
      Table("role_permissions");
      Id(x => x.Id, "id");
      // These references write the key columns, because the matching lists on Role and Permission
      // are inverse. Both ends load by join with the link row.
      References(x => x.Role)
            .Class(typeof(Role))
            .Fetch.Join()
            .Column("role_id");

      References(x => x.Permission)
            .Class(typeof(Permission))
            .Fetch.Join()
            .Column("permission_id");

      Map(x => x.Description, "description");
    }
  }
}
