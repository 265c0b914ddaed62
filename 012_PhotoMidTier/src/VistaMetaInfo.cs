using System.IO;

namespace PhotoMidTier
{
    /// <summary>
    /// Plain data holder with no validation: every property stores and returns exactly what was
    /// assigned, so callers must keep Rating and VistaRating consistent themselves.
    /// </summary>
    public class VistaMetaInfo
    {
                


        FileInfo _fileInfo;
        int _rating;
        /// <summary>
        /// Kept separate from _rating because the gallery and the operating system rate on
        /// different scales; neither setter converts or updates the other.
        /// </summary>
        int _vistaRating;
        string _title;
        string _comments;
        string _subject;
        /// <summary>
        /// Starts null, not empty, until assigned; the setter keeps the caller's array reference.
        /// </summary>
        string[] _tags;


        /// <summary>
        /// Property for FileInfo
        /// </summary>
        public FileInfo FileInfo
        {
            get { return _fileInfo; }
            set { _fileInfo = value; }
        }


        /// <summary>
        /// Property for Rating
        /// </summary>
        public int Rating
        {
            get { return _rating; }
            set { _rating = value; }
        }


        /// <summary>
        /// Property for VistaRating
        /// </summary>
        public int VistaRating
        {
            get { return _vistaRating; }
            set { _vistaRating = value; }
        }


        /// <summary>
        /// Property for Title
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }


        /// <summary>
        /// Property for Subject
        /// </summary>
        public string Subject
        {
            get { return _subject; }
            set { _subject = value; }
        }


        /// <summary>
        /// Property for Comments
        /// </summary>
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }


        /// <summary>
        /// Property for Tags
        /// </summary>
        public string[] Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }
    }
}
