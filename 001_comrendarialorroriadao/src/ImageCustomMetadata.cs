/*
 * Stores one image's value for one custom metadata definition, a link row that carries a payload
 * between images and definitions. Equality and hashing rest on the pair of referenced entities
 * rather than on Id or DataValue. The mapping loads both references by join from the
 * imagescustommetadata table.
 */
using System;
using System.Linq;
using System.Web.Script.Serialization;
using FluentNHibernate.Automapping;
using FluentNHibernate.Mapping;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NHibernate.Criterion;
using NHibernate;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class ImageCustomMetadata
    {
        /// <summary>
        /// Parameterless constructor for NHibernate; the two-argument constructor leaves Id and
        /// DataValue unset.
        /// </summary>
        protected ImageCustomMetadata(){}

        public ImageCustomMetadata(ImageDBG image, CustomMetadataDefinition metadataDef)
        {
            this.ImageDBG = image;
            this.CustomMetadataDefinition = metadataDef;
        }

        /// <summary>
        /// The id of the object
        /// </summary>
        public virtual int Id { get; set; }


        /// <summary>
        /// An image can have many Custom Metadata.  In this case it is reference counting
        /// since it is masking a many-to-many relationship.
        /// </summary>
        [ScriptIgnore]
        [XmlIgnore]
        [IgnoreDataMember]
        public virtual ImageDBG ImageDBG { get; set; }

        public virtual CustomMetadataDefinition CustomMetadataDefinition { get; set; }

        /// <summary>
        /// Free-form text kept in data_value; the linked definition's Label and Description say
        /// what it holds.
        /// </summary>
        public virtual string DataValue { get; set; }





        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ImageCustomMetadata);
        }

        public virtual bool Equals(ImageCustomMetadata obj)
        {
            if (obj == null) return false;
            // Two rows for the same image and definition are equal even with different Ids or
            // values; the definition comparison here reduces to Id equality.
            if (!Object.Equals(CustomMetadataDefinition, obj.CustomMetadataDefinition))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                // Hashes the same pair Equals compares, in the same order: a definition with Id 5
                // hashes to 392, so result becomes 397 ^ 392 = 5, then 5 * 397 = 1985 is XORed
                // with the image's hash; a null reference contributes 0.
                result = (result * 397) ^ (CustomMetadataDefinition != null ? CustomMetadataDefinition.GetHashCode() : 0);
                result = (result * 397) ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);
                return result;
            }
        }

    }

    public class ImageCustomMetadataMapping : ClassMap<ImageCustomMetadata>
    {
        public ImageCustomMetadataMapping()
        {
            this.Table("imagescustommetadata");

            Id(x => x.Id, "id");

            Map(x => x.DataValue, "data_value");
            // Fetch.Join brings the image and the definition in with the same SELECT as this row.
            References(x => x.ImageDBG).Class(typeof(ImageDBG)).Fetch.Join().Column("img_id");
            References(x => x.CustomMetadataDefinition).Class(typeof(CustomMetadataDefinition)).Fetch.Join().Column(
                "custom_metadata_definition_id");
        }
    }
}
