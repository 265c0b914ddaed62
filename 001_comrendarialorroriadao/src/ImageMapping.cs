/*
 * Maps ImageDBG onto the images table with version-based optimistic locking, joined folder and
 * zone lookups, and several one-to-one detail records saved with the image. Membership in virtual
 * sets goes through the bucketimages table.
 */
using System;
using FluentNHibernate.Mapping;
namespace com.rendaria.lorroria.dao
{
    /// <summary>
    /// NHibernate mapping for ImageDBG objects
    /// </summary>
    public class ImageMapping : ClassMap<ImageDBG>
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public ImageMapping()
        {
            Table("images");
            // Every query for ImageDBG adds this filter, so rows flagged as folders are never
            // loaded as images.
            Where("is_a_folder = 0");
            Id(x => x.Id, "img_id");
            Map(x => x.ImageLocation, "img_loc");
            Map(x => x.ImageState, "img_state");
            Map(x => x.IsAFolder, "is_a_folder");
            Map(x => x.VideoStatus, "video_status");
            Map(x => x.VideoTries, "video_tries");

            Version(x => x.Version);
            
            // Each update checks the version column and increments it; if the row changed
            // elsewhere after it was loaded, the update fails instead of overwriting.
            OptimisticLock.Version();

            References(x => x.Folder).Class(typeof(Folder)).Fetch.Join().Column("folder_id");
            References(x => x.Zone).Class(typeof(Zone)).Fetch.Join().Column("zone_id");
            // Custom metadata rows own their img_id, and they are deleted when removed from the
            // list or when the image is deleted.
            HasMany(x => x.ImageCustomMetadatas).KeyColumn("img_id").Cascade.AllDeleteOrphan().Inverse().LazyLoad();

            // one to one mappings
            HasOne<ImageLog>(x => x.ImageLog).Fetch.Join().Cascade.All();
            HasOne<ImageInfo>(x => x.ImageInfo).Fetch.Join().Cascade.All();
            HasOne<ImageGPS>(x => x.ImageGPS).Fetch.Join().Cascade.All();
            HasOne<ImageIPTC>(x => x.ImageIPTC).Fetch.Join().Cascade.All();
            HasOne<ImageAttributes>(x => x.ImageAttributes).Fetch.Join().Cascade.All();
            HasOne<ImageKeywords>(x => x.ImageKeywords).Fetch.Join().Cascade.All();
            HasOne<FullTextSearch>(x => x.FullTextSearch).Fetch.Join().Cascade.All();

            // many to many mappings
            HasManyToMany<VirtualSet>(x => x.VirtualSets).Cascade.SaveUpdate().Inverse().Table("bucketimages").ParentKeyColumn("img_id").ChildKeyColumn("bucket_id");
        }
    }
}
