/*
 * Holds the keywords and notes for one ImageDBG, in a one-to-one row keyed by the image's id.
 * GetHashCode combines Id with the owning ImageDBG.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class ImageKeywords
    {
        /// <summary>
        /// Protected parameterless constructor for NHibernate materialization. The public one ties
        /// the keywords to their image, whose id becomes this row's Id on insert.
        /// </summary>
        protected ImageKeywords() { }
        public ImageKeywords(ImageDBG image)
        {
            ImageDBG = image;
        }
        public virtual int Id { get; set; }

        [ScriptIgnore]
        [IgnoreDataMember]
        [XmlIgnore]
        public virtual ImageDBG ImageDBG { get; set; }


        [Display(Name = "Keywords")]
        public virtual string Keywords { get; set; }

        [Display(Name = "Notes")]
        public virtual string Notes { get; set; }



        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ImageInfo);
        }

        public virtual bool Equals(ImageInfo obj)
        {
            if (obj == null) return false;

            if (!Equals(Id, obj.Id)) return false;
            if (!Equals(ImageDBG, obj.ImageDBG)) return false;

            return true;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int result = 1;
                // Uses the same multiply-by-397-and-XOR scheme as the other entities. Id 0 and a
                // null ImageDBG each add 0, which leaves 1 * 397 * 397 = 157609 for an empty
                // object.
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = (result * 397) ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);
                return result;
            }
        }
    }
}
