/*
 * Maps Permission to the permissions table with Fluent NHibernate, binding each property to its
 * named column.
 */
using FluentNHibernate.Mapping;
using System;
using System.Linq;

namespace com.rendaria.lorroria.dao {
  public class PermissionMapping : ClassMap<Permission> {

    public PermissionMapping() {
      Table("permissions");
      Id(x => x.Id, "id");
      Map(x => x.PermissionCode, "permission_code");
      Map(x => x.PermissionName, "permission_name");
      Map(x => x.PermissionType, "permission_type");
      // The RolePermission side owns these rows (Inverse), so their permission_id comes from
      // RolePermission.Permission. Deleting a permission, or dropping a link from the list,
      // deletes those link rows. The list loads on first access.
      HasMany(x => x.RolesWithPermission).KeyColumn("permission_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();

      // Each of the four references below is a nullable foreign key, fetched by outer join in the
      // same query as the permission.
      References(x => x.Folder)
            .Class(typeof(Folder))
            .Fetch.Join()
            .Nullable().Column("folder_id");

      References(x => x.VirtualSet)
            .Class(typeof(VirtualSet))
            .Fetch.Join()
            .Nullable().Column("set_id");

      References(x => x.FolderPermission)
            .Class(typeof(FolderPermission))
            .Fetch.Join()
            .Nullable().Column("folder_permission_id");

      References(x => x.PermissionGroup)
            .Class(typeof(PermissionGroup))
            .Fetch.Join()
            .Nullable().Column("permission_group_id");

    }
  }
}
