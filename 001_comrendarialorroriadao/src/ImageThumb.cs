/*
 * Holds the small and large thumbnail bytes for one image together with their stored sizes. It is
 * built around an ImageDBG, and its equality and hash compare id, image and the two sizes but
 * never the byte arrays themselves.
 */
using System;

namespace com.rendaria.lorroria.dao
{    
    [Serializable]
    public class ImageThumb
    {
        /**
         * id							bigint (20) NOT NULL,
         * smallthumbblob				varchar (16384),
         * largethumbblob				varchar (128000),
         * smallthumbbloblength			int,
         * largethumbbloblength			int,
             */
        private int _id;
        private ImageDBG _imageDBG;
        /// <summary>
        /// Raw thumbnail bytes; nothing in this class keeps them in step with the size fields,
        /// which are set separately.
        /// </summary>
        private byte[] _smallThumb;
        private byte[] _largeThumb;
        private int _smallThumbSize;
        private int _largeThumbSize;

        /// <summary>
        /// This protected parameterless constructor leaves creation from code to the image
        /// constructor while still allowing framework instantiation.
        /// </summary>
        protected ImageThumb() { }

        public ImageThumb(ImageDBG image)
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
         * Return the image
         * @return the image
         */
        public virtual ImageDBG ImageDBG
        {
            get { return _imageDBG; }
            set { _imageDBG = value; }
        }

        /**
         * Return the smallThumb
         * @return the smallThumb
         */
        public virtual byte[] SmallThumb
        {
            get { return _smallThumb; }
            set { _smallThumb = value; }
        }

        /**
         * Return the largeThumb
         * @return the largeThumb
         */
        public virtual byte[] LargeThumb
        {
            get { return _largeThumb; }
            set { _largeThumb = value; }
        }

        /**
     * Return the smallThumbSize
     * @return the smallThumbSize
     */
        public virtual int SmallThumbSize
        {
            get { return _smallThumbSize; }
            set { _smallThumbSize = value; }
        }

        /**
     * Return the largeThumbSize
     * @return the largeThumbSize
     */
        public virtual int LargeThumbSize
        {
            get { return _largeThumbSize; }
            set { _largeThumbSize = value; }
        }


        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(this, obj))
                return true;
            return Equals(obj as ImageThumb);
        }

        #region IEquatable<ImageThumb> Members

        /// <summary>
        /// Two thumbnails with the same id, image and sizes compare equal even if their bytes
        /// differ; the image is compared with ImageDBG's own Equals.
        /// </summary>
        public virtual bool Equals(ImageThumb obj)
        {
            if (obj == null)
                return false;

            if (!Object.Equals(Id, obj.Id))
                return false;
            if (!Object.Equals(ImageDBG, obj.ImageDBG))
                return false;
            if (!Object.Equals(LargeThumbSize, obj.LargeThumbSize))
                return false;
            if (!Object.Equals(SmallThumbSize, obj.SmallThumbSize))
                return false;

            return true;
        }

        #endregion

        /// <summary>
        /// Seeds with 1, then multiplies by 397 and XORs in each value, with a zero Id or null
        /// image adding 0; Id 0, no image and sizes 10 and 20 give 397, 157609, then 62570773 ^ 10
        /// = 62570783, and the last step wraps past int range.
        /// </summary>
        public override int GetHashCode()
        {
            int i = 1;
            i = i * 397 ^ (Id != 0 ? Id.GetHashCode() : 0);
            i = i * 397 ^ (ImageDBG != null ? ImageDBG.GetHashCode() : 0);
            i = i * 397 ^ SmallThumbSize.GetHashCode() ;
            i = i * 397 ^ LargeThumbSize.GetHashCode() ;
            return i;
        }
    }
}
