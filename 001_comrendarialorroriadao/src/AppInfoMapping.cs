/*
 * Maps the entity to the appinfo table, keyed on the db_version and pgm_version pair, with the
 * description stored in version_desc.
 */
using FluentNHibernate.Mapping;
using FluentNHibernate.MappingModel.ClassBased;

namespace com.rendaria.lorroria.dao
{
    public class AppInfoMapping : ClassMap<AppInfo>
    {
        public AppInfoMapping()
        {
            Table("appinfo");
            CompositeId()
                .KeyProperty(x => x.DbVersion, "db_version")
                .KeyProperty(x => x.ProgrammVersion, "pgm_version");
            Map(x => x.Description, "version_desc");
        }
    }
}
