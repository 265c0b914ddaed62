/*
 * Builds the full-text search text for an image and stores it in the image's FullTextSearch
 * record. Text is collected from the folder, file name, attributes, camera info, GPS, IPTC,
 * keywords, location and custom metadata. Short or empty pieces are then dropped and the rest
 * joined by spaces. The id-based overloads either open and close their own session or use the
 * caller's session and flush it. UpdateFullTextIndexForImageDBG works on a given entity and leaves
 * flushing to the caller. Exceptions are logged and reported as false rather than thrown.
 */
using log4net;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.rendaria.lorroria.dao;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace com.rendaria.lorroria.service
{
    public class ImgService
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Opens a session from NHibernateContext.FluentFactory for this single update and closes
        /// it afterwards.
        /// </summary>
        public static bool UpdateFullTextIndexForImage(int img_id)
        {
            var session = NHibernateContext.FluentFactory.OpenSession();
            bool success = UpdateFullTextIndexForImage(img_id, session);
            session.Close();
            return success;
        }

        /// <summary>
        /// Updates a list of images in one shared session and combines the per-image results.
        /// </summary>
        public static bool UpdateFullTextIndexForImage(List<int> imageIds)
        {
            var session = NHibernateContext.FluentFactory.OpenSession();
            bool success = true;
            foreach (var imageId in imageIds)
            {
                // The call comes before && success so every id is still processed after a failure.
                // For ids 1, 2, 3 with 2 failing, 1 and 3 are updated and false is returned; an
                // empty list returns true.
                success = UpdateFullTextIndexForImage(imageId, session) && success;
            }
            session.Close();
            return success;
        }

        /// <summary>
        /// Loads the image by id; a missing id is logged and returns false.
        /// </summary>
        public static bool UpdateFullTextIndexForImage(int img_id, ISession session)
        {
            bool success = false;
            try
            {
                var image = session.Get<ImageDBG>(img_id);

                if(image == null)
                {
                    log.Error("Could not find an image for full text index update, img_id: " + img_id);
                    return false;
                }

                // Fields are added in this fixed order, which becomes the word order of the text.
                // A null Folder, ImageAttributes, ImageInfo, ImageGPS, ImageIPTC or ImageKeywords
                // throws and is reported as false.
                var richTextFieldArray = new List<string>();
                richTextFieldArray.Add(image.Folder.Name);
                richTextFieldArray.Add(image.FileName);
                richTextFieldArray.Add(image.ImageAttributes.Author);
                richTextFieldArray.Add(image.ImageAttributes.Description);
                richTextFieldArray.Add(image.ImageAttributes.Subject);
                richTextFieldArray.Add(image.ImageAttributes.Title);
                richTextFieldArray.Add(image.ImageInfo.ApertureString);
                richTextFieldArray.Add(image.ImageInfo.CameraModel);
                richTextFieldArray.Add(image.ImageInfo.Description);
                // Numbers are added as text, so an Iso of 100 becomes "100" and is then dropped by
                // the length filter below.
                richTextFieldArray.Add(image.ImageInfo.FNumber.ToString());
                richTextFieldArray.Add(image.ImageInfo.Iso.ToString());
                // The date is added only when present, in the current culture's long date format.
                if(image.ImageInfo.DateTaken.HasValue)
                    richTextFieldArray.Add(image.ImageInfo.DateTaken.Value.ToLongDateString());
                richTextFieldArray.Add(image.ImageGPS.Latitude);
                richTextFieldArray.Add(image.ImageGPS.Longitude);
                richTextFieldArray.Add(image.ImageIPTC.CategoriesSupp);
                richTextFieldArray.Add(image.ImageIPTC.Category);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsAddress);
                richTextFieldArray.Add(image.ImageIPTC.CopyrightNotice);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsEmails);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsWebsites);
                richTextFieldArray.Add(image.ImageIPTC.Headline);
                richTextFieldArray.Add(image.ImageIPTC.ImgCity);
                richTextFieldArray.Add(image.ImageIPTC.ImgCountry);
                richTextFieldArray.Add(image.ImageKeywords.Keywords);
                richTextFieldArray.Add(image.ImageKeywords.Notes);
                richTextFieldArray.Add(image.ImageLocation);
                richTextFieldArray.Add(image.Folder.FullPath);
                // Each custom metadata value is appended after the fixed fields.
                if(image.ImageCustomMetadatas != null && image.ImageCustomMetadatas.Count > 0)
                {
                    foreach(ImageCustomMetadata metadata in image.ImageCustomMetadatas)
                    {
                        richTextFieldArray.Add(metadata.DataValue);
                    }
                }
                // Keeps only values longer than three characters: "Rome" stays, while "Rio" and
                // "f/8" go.
                richTextFieldArray = richTextFieldArray.Where(x => !string.IsNullOrEmpty(x) && x.Length > 3).ToList();
                var text = string.Join(" ", richTextFieldArray);
                // The search record is created on first use, and its text is replaced in full on
                // every update.
                if (image.FullTextSearch == null) image.FullTextSearch = new FullTextSearch(image);
                image.FullTextSearch.Text = text;
                log.Info("saving fts:: "+ text);
                session.SaveOrUpdate(image.FullTextSearch);
                // Flush writes the change within the caller's session; when called from
                // SaveNewImageToDbg, this runs after that method's commit.
                session.Flush();
                success = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Builds the same text as UpdateFullTextIndexForImage, but for an entity the caller
        /// already holds. A null image returns false, and nothing is flushed, so the caller must
        /// flush or commit.
        /// </summary>
        public static bool UpdateFullTextIndexForImageDBG(ImageDBG image, ISession session)
        {
            bool success = false;
            try
            {
                if (image == null)
                {
                    log.Error("Image is null");
                    return false;
                }

                var richTextFieldArray = new List<string>();
                richTextFieldArray.Add(image.Folder.Name);
                richTextFieldArray.Add(image.FileName);
                richTextFieldArray.Add(image.ImageAttributes.Author);
                richTextFieldArray.Add(image.ImageAttributes.Description);
                richTextFieldArray.Add(image.ImageAttributes.Subject);
                richTextFieldArray.Add(image.ImageAttributes.Title);
                richTextFieldArray.Add(image.ImageInfo.ApertureString);
                richTextFieldArray.Add(image.ImageInfo.CameraModel);
                richTextFieldArray.Add(image.ImageInfo.Description);
                richTextFieldArray.Add(image.ImageInfo.FNumber.ToString());
                richTextFieldArray.Add(image.ImageInfo.Iso.ToString());
                if (image.ImageInfo.DateTaken.HasValue)
                    richTextFieldArray.Add(image.ImageInfo.DateTaken.Value.ToLongDateString());
                richTextFieldArray.Add(image.ImageGPS.Latitude);
                richTextFieldArray.Add(image.ImageGPS.Longitude);
                richTextFieldArray.Add(image.ImageIPTC.CategoriesSupp);
                richTextFieldArray.Add(image.ImageIPTC.Category);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsAddress);
                richTextFieldArray.Add(image.ImageIPTC.CopyrightNotice);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsEmails);
                richTextFieldArray.Add(image.ImageIPTC.CreatorsWebsites);
                richTextFieldArray.Add(image.ImageIPTC.Headline);
                richTextFieldArray.Add(image.ImageIPTC.ImgCity);
                richTextFieldArray.Add(image.ImageIPTC.ImgCountry);
                richTextFieldArray.Add(image.ImageKeywords.Keywords);
                richTextFieldArray.Add(image.ImageKeywords.Notes);
                richTextFieldArray.Add(image.ImageLocation);
                richTextFieldArray.Add(image.Folder.FullPath);
                if (image.ImageCustomMetadatas != null && image.ImageCustomMetadatas.Count > 0)
                {
                    foreach (ImageCustomMetadata metadata in image.ImageCustomMetadatas)
                    {
                        richTextFieldArray.Add(metadata.DataValue);
                    }
                }
                richTextFieldArray = richTextFieldArray.Where(x => !string.IsNullOrEmpty(x) && x.Length > 3).ToList();
                var text = string.Join(" ", richTextFieldArray);
                if (image.FullTextSearch == null) image.FullTextSearch = new FullTextSearch(image);
                image.FullTextSearch.Text = text;
                log.Info("saving fts:: " + text);
                // Only SaveOrUpdate is called; the row reaches the database when the caller's
                // session flushes.
                session.SaveOrUpdate(image.FullTextSearch);
                success = true;
            }
            catch (Exception ex)
            {
                log.Error(ex);
                success = false;
            }
            return success;
        }
    }
}
