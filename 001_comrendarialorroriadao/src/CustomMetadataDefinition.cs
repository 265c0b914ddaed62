/*
 * Defines one kind of custom metadata field, with its label, description, display size and display
 * order, as an NHibernate entity whose identity is its Id alone. The Fluent NHibernate mapping
 * places it in the custom_metadata_definition table.
 */
using System;
using FluentNHibernate.Automapping;
using FluentNHibernate.Mapping;
using System.Web.Script.Serialization;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Type;
using NHibernate.Engine;
using System.Xml.Serialization;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class CustomMetadataDefinition
    {
        /// <summary>
        /// Parameterless constructor for NHibernate to materialize rows; code outside the class
        /// hierarchy cannot call it.
        /// </summary>
        protected CustomMetadataDefinition() { }

        public virtual int Id { get; set; }
        public virtual string Label { get; set; }
        public virtual string Description { get; set; }
        public virtual int DisplayFieldSize { get; set; }
        public virtual int DisplayOrder { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as CustomMetadataDefinition);
        }

        /// <summary>
        /// Only Id is compared, so two unsaved instances, both still at Id 0, count as equal.
        /// </summary>
        public virtual bool Equals(CustomMetadataDefinition obj)
        {
            if (obj == null) return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                // Hashes Id alone to stay consistent with Equals: Id 5 gives 397 ^ 5 = 392, and
                // every Id 0 gives 397.
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                return result;
            }
        }
    }
    
    public class CustomMetadataDefinitionMapping : ClassMap<CustomMetadataDefinition>
    {
        public CustomMetadataDefinitionMapping()
        {
            this.Table("custom_metadata_definition");

            Id(x => x.Id, "id");
            Map(x => x.Description, "description");
            Map(x => x.Label, "label");
            Map(x => x.DisplayFieldSize, "display_field_size");
            Map(x => x.DisplayOrder, "display_order");
        }
    }
}
