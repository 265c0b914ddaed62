/*
 * Defines the persisted Zone and Map entities and their FluentNHibernate mappings to the zone and
 * map tables. A zone points to its map through map_id, and each entity can point to a background
 * image through image_id. Both of these references are fetched with a join. Map.Zones and
 * Zone.Images are lazily loaded one-to-many collections keyed by map_id and zone_id. They are
 * marked Inverse, so the child side writes the key column. Cascade AllDeleteOrphan means a child
 * removed from a collection is deleted from the database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using FluentNHibernate.Mapping;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class Zone
    {
        /// <summary>
        /// The setter is protected because the value comes from the zone_id column through
        /// ZoneMapping.
        /// </summary>
        public virtual int Id { get; protected set; }
        [Required(ErrorMessage = "Please specify name value.")]
        public virtual string Name { get; set; }
        public virtual ImageDBG BackgroundImage { get; set; }

        [Required(ErrorMessage = "Please specify  x-coordinate.")]
        public virtual double X { get; set; }

        [Required(ErrorMessage = "Please specify  y-coordinate.")]
        public virtual double Y { get; set; }

        [Required(ErrorMessage = "Please specify  map for this zone.")]
        public virtual Map Map { get; set; }

        /// <summary>
        /// These attributes make XML, JavaScript and data-contract serializers skip this lazily
        /// loaded collection.
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual IList<ImageDBG> Images { get; set; }
    }

    [Serializable]
    public class Map
    {
        public virtual int Id { get; protected set; }
        [Required(ErrorMessage = "Please specify name value.")]
        public virtual string Name { get; set; }
        public virtual ImageDBG BackgroundImage { get; set; }
        /// <summary>
        /// Zones is hidden from the same three serializers, which also keeps the Zone-to-Map back
        /// reference out of serialized output.
        /// </summary>
        [ScriptIgnore]
        [IgnoreDataMember]
        [XmlIgnore]
        public virtual IList<Zone> Zones { get; set; }
    }

    #region Mappings
    public class ZoneMapping : ClassMap<Zone>
    {
        public ZoneMapping()
        {
            Table("zone");
            Id(x => x.Id, "zone_id");
            Map(x => x.Name, "zone_name");
            Map(x => x.X, "x");
            Map(x => x.Y, "y");
            References(x => x.BackgroundImage).Class(typeof(ImageDBG)).Fetch.Join().Column("image_id");
            References(x => x.Map).Class(typeof(Map)).Fetch.Join().Column("map_id");
            HasMany(x => x.Images).KeyColumn("zone_id").Cascade.AllDeleteOrphan()
                .Inverse().LazyLoad();
        }
    }

    public class MapMapping : ClassMap<Map>
    {
        public MapMapping()
        {
            Table("map");
            Id(x => x.Id, "map_id");
            Map(x => x.Name, "name");
            References(x => x.BackgroundImage).Class(typeof(ImageDBG)).Fetch.Join().Column("image_id");
            HasMany(x => x.Zones).KeyColumn("map_id").Cascade.AllDeleteOrphan()
                .Inverse().LazyLoad();
        }
    }
    #endregion

}
