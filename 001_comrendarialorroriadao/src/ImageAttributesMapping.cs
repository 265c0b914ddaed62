/*
 * Maps ImageAttributes to table stdattrs as a one-to-one child of ImageDBG: img_id is both primary
 * and foreign key, copied from the linked image on insert.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class ImageAttributesMapping : ClassMap<ImageAttributes>
    {
        public ImageAttributesMapping()
        {
            Table("stdattrs");
            Id(x => x.Id, "img_id").GeneratedBy.Foreign("ImageDBG");
            HasOne(x => x.ImageDBG).Constrained().ForeignKey("img_id");
            Map(x => x.Title, "title");
            Map(x => x.Description, "description");
            Map(x => x.Subject, "subject");
            Map(x => x.Author, "author");
        }
    }
}
