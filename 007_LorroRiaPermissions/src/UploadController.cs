/*
 * Handles browser uploads into a folder. Index shows the upload page only when the folder exists
 * and the current user has the "folder.webUpload" permission on it. Handle repeats that check. It
 * then stores each posted file as an image through ImageService and returns a JSON list with one
 * entry per file. Each entry holds either download URLs or an error message.
 */
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using log4net;

namespace LorroRiaPermissions
{
    public class UploadController : Controller
    {
        static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// A missing folder and a denied permission both lead to the same Permission view, so the
        /// page does not reveal which case applied.
        /// </summary>
        public ActionResult Index(int id)
        {
            Folder folder = NHibernateManager.FluentSession.Get<Folder>(id);

            if (folder != null)
            {
                if (WebUserContext.IsAllowedTo(folder.Id, "folder.webUpload"))
                {
                    ViewBag.folderId = id;
                    ViewBag.folderName = folder.Name;

                    return View();
                }
            }

            return View("Permission");
        }

        /// <summary>
        /// Unlike Index, this returns 404 for a missing folder and 401 for a denied permission.
        /// </summary>
        [HttpPost]
        public ActionResult Handle(int id)
        {
            Folder folder = NHibernateManager.FluentSession.Get<Folder>(id);
            var r = new UploadResult();

            r.files = new List<ViewDataUploadFilesResult>();

            if (folder != null)
            {
                if (WebUserContext.IsAllowedTo(folder.Id, "folder.webUpload"))
                {
                    // Each file is handled on its own, so one failed image adds an error entry and
                    // the remaining files are still processed.
                    for (int i = 0; i < Request.Files.Count; i++)
                    {
                        HttpPostedFileBase hpf = Request.Files[i] as HttpPostedFileBase;
                        // Zero-length parts are skipped without adding an entry, so the response
                        // can list fewer files than were posted.
                        if (hpf.ContentLength > 0)
                        {
                            // The upload is written to a unique temp file because
                            // SaveNewImageToDbg takes a file path. The finally block deletes that
                            // file whether the save succeeds or fails.
                            string tempFile = System.IO.Path.GetTempFileName();

                            hpf.SaveAs(tempFile);

                            try
                            {
                                ImageService imgSvc = new ImageService(NHibernateManager.FluentSession, FileUtils.GetPlatformFileUtils());

                                ImageDBG img = imgSvc.SaveNewImageToDbg(tempFile, hpf.FileName, folder, WebUserContext.CurrentUser);

                                // Both URLs point at Download.aspx and use the new image Id. For
                                // Id 17 they are "/Download.aspx?id=17&thumb=1" and
                                // "/Download.aspx?id=17".
                                r.files.Add(new ViewDataUploadFilesResult()
                                {
                                    name = hpf.FileName,
                                    size = hpf.ContentLength,
                                    thumbnailUrl = "/Download.aspx?id=" + img.Id + "&thumb=1",
                                    url = "/Download.aspx?id=" + img.Id
                                });
                            }
                            catch (ImageException ie)
                            {
                                log.Error("Upload error", ie);

                                r.files.Add(new ViewDataUploadFilesResult()
                                {
                                    name = hpf.FileName,
                                    size = hpf.ContentLength,
                                    error = "Could not process image"
                                });
                            }
                            catch (Exception e)
                            {
                                log.Error("Upload error", e);

                                r.files.Add(new ViewDataUploadFilesResult()
                                {
                                    name = hpf.FileName,
                                    size = hpf.ContentLength,
                                    error = "Server error"
                                });
                            }
                            finally
                            {
                                System.IO.File.Delete(tempFile);
                            }

                        }
                    }
                }
                else
                {
                    return new HttpUnauthorizedResult();
                }
            }
            else
            {
                return new HttpNotFoundResult();
            }

            // The result is returned as JSON with a files array of name, size and either the URLs
            // or an error.
            return new JsonResult { Data = r };
        }
    }
    /// <summary>
    /// Property names are lowercase because they are serialized as-is into the upload response
    /// JSON.
    /// </summary>
    public class ViewDataUploadFilesResult
    {
        public string name { get; set; }
        public int length { get; set; }
        public int size { get; set; }
        public string error { get; set; }
        public string url { get; set; }
        public string deleteUrl { get; set; }
        public string thumbnailUrl { get; set; }
        public string delete_type { get; set; }
    }

    public class UploadResult
    {
        public List<ViewDataUploadFilesResult> files { get; set; }
    }
}
