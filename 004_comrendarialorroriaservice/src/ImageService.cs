/*
 * Stores one uploaded file as an image. It copies the file into the folder's directory under a
 * name not yet taken. It then creates the ImageDBG record with attributes, GPS, info, IPTC,
 * keywords, log and thumbnail read from the source file by a reader that DBGReaderFactory picks
 * from the file name. The record is committed in one transaction before the full-text index is
 * updated through ImgService. Copy and database failures surface as ImageException.
 */
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using log4net;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace com.rendaria.lorroria.service
{
    public class ImageException : ApplicationException
    {
        public ImageException(string message) : base(message) { }
    }

    public class ImageService
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private ISession session;
        private FileUtils utils;

        public ImageService(ISession aSession, FileUtils fileutils)
        {
            utils = fileutils;
            session = aSession;
        }

        public ImageDBG SaveNewImageToDbg(string sourceFilePath, string filename, Folder folder, User user)
        {
            if (!string.IsNullOrWhiteSpace(filename))
            {
                // Colons become dashes, so "a:b.jpg" is stored as "a-b.jpg".
                filename = filename.Replace(":","-");
            }
            string destinationFilePath = System.IO.Path.Combine(folder.FullPath, filename).Replace("/", "\\");

            string ext = System.IO.Path.GetExtension(destinationFilePath);
            // Video files are those whose MIME type from MimeType.Get contains "video".
            bool isVideo = MimeType.Get(ext, "").Contains("video");
            
            try
            {
                string destinationFilePathWithoutExtension = System.IO.Path.GetDirectoryName(destinationFilePath);
                string filenameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(destinationFilePath);
                string destinationFilePathMp4 = System.IO.Path.Combine(destinationFilePathWithoutExtension, filenameWithoutExtension + ".mp4").Replace("/", "\\");

                int version = 1;
                // Numbers are appended until a name is free: if "clip.avi" exists, the next tries
                // are "clip 1.avi", then "clip 2.avi". For videos the matching ".mp4" name must be
                // free too.
                while (utils.Exists(destinationFilePath) || (isVideo && utils.Exists(destinationFilePathMp4)))
                {

                    destinationFilePath = System.IO.Path.Combine(destinationFilePathWithoutExtension, filenameWithoutExtension + " " + version + ext).Replace("/", "\\");
                    if(isVideo)
                        destinationFilePathMp4 = System.IO.Path.Combine(destinationFilePathWithoutExtension, filenameWithoutExtension + " " + version  + ".mp4").Replace("/", "\\");
                    version++;
                }
                // On Linux, backslashes are turned into slashes first, since GetFileName there
                // splits only on '/'.
                if (!EnvironmentUtils.IsLinux)
                {
                    filename = System.IO.Path.GetFileName(destinationFilePath);
                }
                else {
                    filename = System.IO.Path.GetFileName(destinationFilePath.Replace('\\', '/'));
                }
     
                // Only an IOException from the copy is translated into an ImageException, and its
                // message names the target file, not the temp source.
                utils.CopyNetworkFiles(sourceFilePath, destinationFilePath);

            }
            catch (System.IO.IOException e)
            {
                log.Info(string.Format("Can't add file {0} to this folder. Error Message: {1}",
                    sourceFilePath, e.Message));
                log.Debug(string.Format("Can't add file {0} to this folder. Stack trace: {1}",
                    sourceFilePath, e.StackTrace));

                throw new ImageException(string.Format("Can't add file {0} to this folder.", System.IO.Path.GetFileName(destinationFilePath)));
            }

            var img = new ImageDBG();
            img.FileName = filename;
            img.Folder = folder;
            img.IsAFolder = false;
            img.ImageState = "online";
            img.ImageLocation = System.IO.Path.Combine(folder.FullPath, filename).Replace("/", "\\");
            if (isVideo)
            {
                img.VideoStatus = "unprocessed";
            }
            else
            {
                img.VideoStatus = "";
            }

            session.BeginTransaction();
            try
            {
                // Metadata is read from the source file, while filename, now the final stored
                // name, picks the reader.
                var reader = DBGReaderFactory.GetReader(sourceFilePath, filename);
                // img is saved and flushed before the readers run, so it is already persisted when
                // they receive it.
                session.Save(img);
                session.Flush();

                img.ImageAttributes = reader.ReadAttributes(sourceFilePath, img);
                img.ImageGPS = reader.ReadGPS(sourceFilePath, img);
                img.ImageInfo = reader.ReadInfo(sourceFilePath, img);
                img.ImageIPTC = reader.ReadIPTC(sourceFilePath, img);
                img.ImageKeywords = reader.ReadKeywords(sourceFilePath, img);
                img.ImageLog = DBGLogger.LogCreate(img);

                ImageThumb thumb = null;
                // A thumbnail failure is only logged; the image is still saved, without a
                // thumbnail row.
                try
                {
                    thumb = reader.ReadThumbs(sourceFilePath, img);
                }
                catch (Exception thumberr)
                {
                    log.Info(string.Format("Failed to create thumbnail for {0}. Error message: {1}", filename, thumberr.Message));
                }

                session.Save(img);
                if (thumb != null)
                    session.Save(thumb);

                // Commit precedes indexing; UpdateFullTextIndexForImage reports failure by
                // returning false, so the committed image is kept either way.
                session.Transaction.Commit();

                log.Info("Update FullTextIndex "+ img.Id);
                ImgService.UpdateFullTextIndexForImage(img.Id, session);
                log.Info("Completed updating FullTextIndex "+ img.Id);

                return img;
            }
            catch (Exception iex)
            {
                log.Info(string.Format("Failed to add image {0} to the database. Error Message: {1}", filename, iex.Message));
                log.Info(string.Format("Failed to add image {0} to the database. Stack Trace: {1}", filename, iex.StackTrace));

                // Rolled back only while the transaction is active, then rethrown as an
                // ImageException carrying the file name.
                if (session.Transaction.IsActive)
                    session.Transaction.Rollback();
                throw new ImageException(string.Format("Failed to add image {0} to the database.", filename));
            }
        }
    }
}
