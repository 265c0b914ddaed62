/*
 * Maps ImageKeywords to table textattrs, keyed by img_id, which is shared with and copied from the
 * owning ImageDBG.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class ImageKeywordsMapping : ClassMap<ImageKeywords>
    {
        public ImageKeywordsMapping()
        {
            Table("textattrs");
            Id(x => x.Id, "img_id").GeneratedBy.Foreign("ImageDBG");
            HasOne(x => x.ImageDBG).Constrained().ForeignKey("img_id");
            Map(x => x.Keywords, "keywords");
            Map(x => x.Notes, "notes");
        }
    }
}
