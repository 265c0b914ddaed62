/*
 * Maps ImageLog onto imagelog as a one-to-one partner of ImageDBG that shares its primary key.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class ImageLogMapping : ClassMap<ImageLog>
    {
        public ImageLogMapping()
        {
            Table("imagelog");
            // img_id is copied from the associated ImageDBG's id on save, so ImageDBG must be set
            // first.
            Id(x => x.Id, "img_id").GeneratedBy.Foreign("ImageDBG");
            HasOne<ImageDBG>(x => x.ImageDBG).Constrained().ForeignKey("img_id");
            Map(x => x.AddedToLorroRia, "added_to_dbg");
            Map(x => x.ViewCount, "view_cnt");
            Map(x => x.LastViewed, "last_viewed");
            Map(x => x.LastDataUpdate, "last_data_update");
            Map(x => x.LastFileModification, "file_last_modified");
        }
    }
}
