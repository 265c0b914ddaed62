/*
 * Maps PermissionGroup to permission_groups. The Permissions list loads lazily and is owned by the
 * Permission side through permission_group_id, and saves, deletes and orphan removals cascade to
 * it.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class PermissionGroupMapping : ClassMap<PermissionGroup>
    {
        public PermissionGroupMapping()
        {
            Table("permission_groups");
            Id(x => x.Id, "id");
            Map(x => x.GroupName, "group_name");
            Map(x => x.GroupDescription, "group_description");
            Map(x => x.GroupSort, "group_sort");
            HasMany(x => x.Permissions).KeyColumn("permission_group_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();
        }
    }
}
