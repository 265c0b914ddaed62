/*
 * Holds the usage log for one image: when it was added, how often and when it was last viewed, and
 * when its data or file last changed. It shares its key with the ImageDBG it belongs to, so it is
 * built around an image, and its equality and hash cover every mapped value including that image.
 */
using System;
using System.Web.Script.Serialization;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace com.rendaria.lorroria.dao
{    
    [Serializable]
    public class ImageLog
    {
        private int _id;
        /// <summary>
        /// Through the attributes on ImageDBG, the image reference is left out of XML,
        /// JavaScriptSerializer and data-contract output, so serialized logs hold only the counters
        /// and dates.
        /// </summary>
        private ImageDBG _imageDBG;
        private string _addedToLorroRia;
        /// <summary>
        /// The nullable counter and dates stay null until first set; equality and hashing treat
        /// null as its own value.
        /// </summary>
        private int? _viewCount;
        private DateTime? _lastViewed;
        private DateTime? _lastDataUpdate;
        private DateTime? _lastFileModification;

        /// <summary>
        /// This protected parameterless constructor lets NHibernate create instances and proxies,
        /// while other code must go through the image constructor.
        /// </summary>
        protected ImageLog() { }

        /// <summary>
        /// The image given here supplies the id on save, since ImageLogMapping generates Id from
        /// ImageDBG.
        /// </summary>
        public ImageLog(ImageDBG image)
        {
            this.ImageDBG = image;
        }

        /**
         * Return the id
         * @return the id
         */
        public virtual int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /**
     * Return the image.
     * @return the image.
     */
        [XmlIgnore]
        [IgnoreDataMember]
        [ScriptIgnore]
        public virtual ImageDBG ImageDBG
        {
            get { return _imageDBG; }
            set { _imageDBG = value; }
        }



        /**
         * Return the addedToLorroRia
         * @return the addedToLorroRia
         */
        public virtual string AddedToLorroRia
        {
            get { return _addedToLorroRia; }
            set { _addedToLorroRia = value; }
        }

        /**
         * Return the viewCount
         * @return the viewCount
         */
        public virtual int? ViewCount
        {
            get { return _viewCount; }
            set { _viewCount = value; }
        }


        /**
         * Return the lastViewed
         * @return the lastViewed
         */
        public virtual DateTime? LastViewed
        {
            get { return _lastViewed; }
            set { _lastViewed = value; }
        }

        /**
         * Return the lastDataUpdate
         * @return the lastDataUpdate
         */
        public virtual DateTime? LastDataUpdate
        {
            get { return _lastDataUpdate; }
            set { _lastDataUpdate = value; }
        }

        /**
         * Return the lastFileModification
         * @return the lastFileModification
         */
        public virtual DateTime? LastFileModification
        {
            get { return _lastFileModification; }
            set { _lastFileModification = value; }
        }

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as ImageLog);
        }

        #region IEquatable<ImageLog> Members

        /// <summary>
        /// Compares seven values in turn and stops at the first difference; ImageDBG is compared
        /// with its own Equals, and two null nullables count as equal.
        /// </summary>
        public virtual bool Equals(ImageLog obj)
        {
            if (obj == null)
                return false;
            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            if (!Object.Equals(AddedToLorroRia, obj.AddedToLorroRia))
                return false;
            if (!Object.Equals(ViewCount, obj.ViewCount))
                return false;
            if (!Object.Equals(LastViewed, obj.LastViewed))
                return false;
            if (!Object.Equals(LastDataUpdate, obj.LastDataUpdate))
                return false;
            if (!Object.Equals(LastFileModification, obj.LastFileModification))
                return false;
            return true;
        }

        #endregion


        /// <summary>
        /// Multiplies by 397 and XORs in each value, with nulls and a zero Id adding 0; Id 5 with
        /// all else null gives 1*397 ^ 5 = 392 after the first step, and larger products wrap
        /// around in the default unchecked context.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 1;
            i = i * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
            i = i * 397 ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);
            i = i * 397 ^ (AddedToLorroRia != null ? AddedToLorroRia.GetHashCode() : 0);
            i = i * 397 ^ (ViewCount.HasValue ? ViewCount.GetHashCode() : 0);
            i = i * 397 ^ (LastViewed.HasValue ? LastViewed.GetHashCode() : 0);
            i = i * 397 ^ (LastDataUpdate.HasValue ? LastDataUpdate.GetHashCode() : 0);
            i = i * 397 ^ (LastFileModification.HasValue ? LastFileModification.GetHashCode() : 0);

            return i;
        }
    }
}
