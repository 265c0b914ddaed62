/*
 * Maps ImageIPTC to table imagesiptcmetadata as a one-to-one child of ImageDBG that shares its
 * key. img_id is copied from the linked image on insert, and Constrained makes the row depend on
 * an existing image.
 */
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    public class ImageIPTCMapping : ClassMap<ImageIPTC>
    {
        public ImageIPTCMapping()
        {
            Table("imagesiptcmetadata");
            Id(x => x.Id, "img_id").GeneratedBy.Foreign("ImageDBG");
            HasOne(x => x.ImageDBG).Constrained().ForeignKey("img_id");
            // A Map call with no column name uses the property name as the column, so renaming any
            // of these properties also changes the column NHibernate expects.
            Map(x => x.Headline);
            Map(x => x.IPTCSubjectCode);
            Map(x => x.DescriptionWriter);
            Map(x => x.DateCreated);
            Map(x => x.IPTCScene);
            Map(x => x.ImgLocation);
            Map(x => x.ImgCity);
            Map(x => x.ImgStateProvince);
            Map(x => x.ImgCountry);
            Map(x => x.ImgISOCountryCode);
            Map(x => x.CreatorsJobTitle);
            Map(x => x.CreatorsAddress);
            Map(x => x.CreatorsCity);
            Map(x => x.CreatorsStateProvince);
            Map(x => x.CreatorsPostalCode);
            Map(x => x.CreatorsCountry);
            Map(x => x.CreatorsPhones);
            Map(x => x.CreatorsEmails);
            Map(x => x.CreatorsWebsites);
            Map(x => x.JobIdentifier);
            Map(x => x.Instructions);
            Map(x => x.Provider);
            Map(x => x.Source);
            Map(x => x.CopyrightNotice);
            Map(x => x.RightsUsageTerms);
            Map(x => x.Urgency);
            Map(x => x.Category);
            Map(x => x.CategoriesSupp);
        }
    }
}
