/*
 * Maps Folder onto the folders table for FluentNHibernate, turning its three self-references into
 * joined lookups and its child lists into lazily loaded one-to-many collections.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class FolderMapping : ClassMap<Folder>
    {
        public FolderMapping()
        {            
             /*
         * id					bigint (20) NOT NULL auto_increment,
			b_inherit_permissions		boolean,
			folder_fullpath			varchar(64000),
			folder_state			varchar(64000),
			parent_folder_id		bigint(20),
			permissions_parent_id		bigint(20),
         */
            Table("folders");
            Id(x => x.Id, "folder_id");
            Map(x => x.FullPath, "folder_fullpath");
            Map(x => x.FolderState, "folder_state");
            // Subfolders load on first access, sorted by folder_fullpath, from rows whose
            // parent_folder_id is this folder's id.
            HasMany(x => x.Subfolders).KeyColumn("parent_folder_id").LazyLoad().OrderBy("folder_fullpath");
            HasMany(x => x.Permissions).KeyColumn("folder_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();
            // Each of these references is loaded by outer join in the same query as the folder
            // itself.
            References(x => x.ParentFolder).Class(typeof(Folder)).Fetch.Join().Column("parent_folder_id");
            References(x => x.RootFolder).Class(typeof(Folder)).Fetch.Join().Column("root_folder_id");
            References(x => x.PermissionsFolder).Class(typeof(Folder)).Fetch.Join().Column("permissions_parent_id");
        }
    }
}
