/*
 * Maps FolderPermission onto folder_permissions with its own id column.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class FolderPermissionMapping : ClassMap<FolderPermission>
    {
        public FolderPermissionMapping()
        {
            /*
         * id						bigint(20) NOT NULL auto_increment			
		folder_permission_code			varchar(8),			
		folder_permission_name			varchar(48),
         
     */
            Table("folder_permissions");
            Id(x => x.Id,"id");
            Map(x => x.FolderPermissionCode, "folder_permission_code");
            Map(x => x.FolderPermissionName, "folder_permission_name");
            // Inverse, so the key column is written from the Permission side rather than from this
            // list; removing a permission from the list deletes its row on flush.
            HasMany(x => x.Permissions).KeyColumn("folder_permission_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();
        }
    }
}
