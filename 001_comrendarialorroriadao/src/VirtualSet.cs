using System;
using System.Collections.Generic;
using System.Linq;
using FluentNHibernate.Automapping;
using FluentNHibernate.Mapping;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using NHibernate.Criterion;
using NHibernate;
using NHibernate.Util;

namespace com.rendaria.lorroria.dao
{
    /// <summary>
    /// A named set of images, stored in table buckets. A set can belong to a group and has its own
    /// permissions.
    /// </summary>
    [Serializable]
    public class VirtualSet 
    {
        public virtual int Id { get; set; }

        public virtual string Name { get; set; }

        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual string Notes { get; set; }
        
    
        public virtual string IconPath { get; set; }

        /// <summary>
        /// Not a real field its here to allow clients to determine type from json.
        /// </summary>
        public virtual string Type
        {
            get
            {
                // The constant tag lets JSON clients tell a set ("s") from a group ("g").
                return "s";
            }
        }

        /// <summary>
        /// The Images that are contained in this set
        /// If an Image is in the surplus set this value is empty
        /// </summary>
        [XmlIgnore]
        [ScriptIgnore]
        [IgnoreDataMember]
        public virtual IList<ImageDBG> Images { get; set; }

        [IgnoreDataMember]
        [XmlIgnore]
        [ScriptIgnore]
        public virtual VirtualSetsGroup Group { get; set; }

        [IgnoreDataMember]
        [ScriptIgnore]
        [XmlIgnore]
        public virtual IList<Permission> Permissions { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as VirtualSet);
        }

        /// <summary>
        /// Equality needs both Id and Name to match, but the hash uses Id alone. Objects that are
        /// equal therefore still hash alike.
        /// </summary>
        public virtual bool Equals(VirtualSet obj)
        {
            if (obj == null) return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(Name, obj.Name))
                return false;
            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;

                // Example: Id 5 gives 397 ^ 5 = 392. An unsaved set with Id 0 gives 397.
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                return result;
            }
        }
    }

    /// <summary>
    /// The hibernate mapping of the Virtual Set = a.k.a. bucket
    /// </summary>
    public class VirtualSetMapping : ClassMap<VirtualSet>
    {
        public VirtualSetMapping()
        {
            this.Table("buckets");

            Id(x => x.Id, "bucket_id");

            Map(x => x.Name, "name");
            Map(x => x.Notes, "notes");
            Map(x => x.IconPath, "icon_location");

            // Inverse means the Permission side writes set_id. AllDeleteOrphan deletes a
            // permission removed from this list, and deletes all of them with the set. The list
            // loads only when read.
            HasMany(x => x.Permissions).KeyColumn("set_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();

            References(x => x.Group).Class(typeof(VirtualSetsGroup)).Fetch.Join().Column("bucket_grp_id");

            // Cascade.SaveUpdate carries save and update to the images; deleting a set removes
            // only its link rows in bucketimages, not the images, which other sets may share.
            HasManyToMany(x => x.Images).Cascade.SaveUpdate().Table("bucketimages").ParentKeyColumn("bucket_id").ChildKeyColumn
                ("img_id");
        }
    }


    /// <summary>
    /// A group of sets. Data-contract serialization writes only the DataMember properties, so Notes
    /// and Sets are left out, and FilteredSets goes out under the name "sets".
    /// </summary>
    [DataContract]
    [Serializable]
    public class VirtualSetsGroup
    {
        /// <summary>
        /// The id of the group
        /// </summary>
        [DataMember]
        public virtual int Id { get; set; }

        /// <summary>
        /// The name of the group
        /// </summary>
        [DataMember]
        public virtual string Name { get; set; }

        public virtual string Notes { get; set; }

        [DataMember]
        public virtual string IconPath { get; set; }

        [DataMember]
        public virtual string Type
        {
            get { return "g";}//because JSON is asking us to check!
        }

        /// <summary>
        /// do not show this in the service
        /// </summary>
        public virtual IList<VirtualSet> Sets { get; set; }

        /// <summary>
        /// for SERVER USE ONLY!
        /// </summary>
        [DataMember(Name="sets")]
        public virtual IList<VirtualSet> FilteredSets { get; set; } 

       
    }

    /// <summary>
    /// The hibernate mapping of the Virtual Set Group  = a.k.a. bucketGroup
    /// </summary>
    public class VirtualSetsGroupMapping : ClassMap<VirtualSetsGroup>
    {
        public VirtualSetsGroupMapping()
        {
            this.Table("bucket_groups");

            Id(x => x.Id, "bucket_grp_id");

            Map(x => x.Name, "name");
            Map(x => x.Notes, "notes");
            Map(x => x.IconPath, "icon_location");


            // Inverse means each set's Group reference writes bucket_grp_id, so adding a set to
            // this list alone does not set the column. Cascade.All saves and deletes the sets with
            // the group.
            HasMany(x => x.Sets).KeyColumn("bucket_grp_id").Inverse().Cascade.All();
		}
    }

}
