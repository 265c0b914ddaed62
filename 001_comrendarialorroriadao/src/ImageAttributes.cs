/*
 * Holds the title, description, author and subject of one ImageDBG. The row shares its primary key
 * with that image through the mapping, so each image has at most one such row. Both Equals
 * overloads and GetHashCode use the same two values, Id and the owning ImageDBG, so equality and
 * hashing agree in collections and NHibernate sessions.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace com.rendaria.lorroria.dao
{
    [Serializable]
    public class ImageAttributes
    {
        /// <summary>
        /// NHibernate needs a parameterless constructor to materialize rows. The public constructor
        /// sets ImageDBG, which the foreign Id generator reads on insert.
        /// </summary>
        protected ImageAttributes() { }
        public ImageAttributes(ImageDBG image)
        {
            ImageDBG = image;
        }
        public virtual int Id { get; set; }

        [IgnoreDataMember]
        [XmlIgnore]
        [ScriptIgnore]
        public virtual ImageDBG ImageDBG { get; set; }


        [Display(Name = "Title")]
        public virtual string Title { get; set; }

        [Display(Name = "Description")]
        public virtual string Description { get; set; }

        [Display(Name = "Author")]
        public virtual string Author { get; set; }

        [Display(Name = "Subject")]
        public virtual string Subject { get; set; }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) return true;
            return Equals(obj as ImageAttributes);
        }

        public virtual bool Equals(ImageAttributes obj)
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
                // A zero Id adds 0, so every unsaved attribute set on the same image hashes alike.
                result = (result * 397) ^ (Id != 0 ? Id.GetHashCode() : 0);
                result = (result * 397) ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);
                return result;
            }
        }
    }
}
