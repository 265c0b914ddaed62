/*
 * ServiceStack endpoint that sets an image's VideoStatus back to Unprocessed and answers with
 * hand-built JSON strings. It checks, in order, that the id exists, that the user holds a folder
 * permission and that the item is a video, and returns an error object at the first failure.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using ServiceStack.ServiceInterface;
using NHibernate.Linq;

using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class VideoProcessingRetryService: Service
    {
        public string Post(VideoProcessingRetryRequest request)
        {
            // Take(1) limits the query to a single row, since only the first match is used.
            var listOfImages = NHibernateManager.FluentSession
                                   .QueryOver<ImageDBG>()
                                   .Where(i => i.Id == request.Id)
                                   .Take(1)
                                   .List<ImageDBG>().ToList();

            if(listOfImages == null || listOfImages.Count < 1)
                return "{ \"status\" : \"error\", \"message\" : \"An error occured (Image was not found in database). Please, refresh page and try again.\" }";
            var image = listOfImages.First();

            // Either "folder.add" or "folder.webUpload" on the image's folder is enough. The
            // request is refused only when both are missing.
            if (!WebUserContext.IsAllowedTo(image.Folder.Id, "folder.add") && !WebUserContext.IsAllowedTo(image.Folder.Id, "folder.webUpload"))
                return "{ \"status\" : \"error\", \"message\" : \"You have no permissions for this operation. Contact your LorroRia administrator for details.\" }";

            if (!image.IsVideo)
                return "{ \"status\" : \"error\", \"message\" : \"The file you specified is not a video file.\" }";

            // mark the video for processing again
            try
            {
                image.VideoStatus = com.rendaria.lorroria.dao.VideoStatus.Unprocessed.Value;
                NHibernateManager.FluentSession.Update(image);
                // Flush sends the update now, so a database failure is caught here and reported,
                // not raised later.
                NHibernateManager.FluentSession.Flush();
            }
            catch (System.Exception e)
            {
                return "{ \"status\" : \"error\", \"message\" : \"Database access failed with error: " + e.Message + "\" }";
            }

            // Reached only after the status change has been flushed without an exception.
            return "{\"status\":\"ok\"}";
        }
    }
}
