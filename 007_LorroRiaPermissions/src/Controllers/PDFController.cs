/*
 * Builds a PDF report from stored images and sends it inline or writes it under the server's temp
 * folder. A POST to Generate takes a JSON request, loads the requested images and an optional
 * title-block image in one NHibernate query, and puts them in request order. It then resolves
 * local image files, renders the Razor view "Generate" to HTML, and builds optional header and
 * footer HTML from an embedded template. WkHtmlConverter turns the HTML into PDF bytes. The
 * instance field hasTitleBlockImage is set in Generate and then read and narrowed by
 * LoadImagesFromDB and OrderImages, so those steps must run in that order. Known exceptions become
 * HTTP status results; any other exception becomes a 500 carrying its message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mime;
using System.Security;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using System.Text;
using System.Reflection;
using System.Configuration;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using log4net;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using ServiceStack.ServiceInterface;
using NHibernate.Cfg;
using NHibernate.Transform;
using System.Diagnostics;

namespace LorroRiaPermissions.Controllers
{
    /// <summary>
    /// MVC controller with three actions: a POST that builds the report, a GET that returns a
    /// filled-in sample request as JSON, and a POST that shuts down the shared PDF converter.
    /// </summary>
    public class PDFController : Controller
    {
       
        /// <summary>
        /// Handles request, performs database load if needed and calls WKHTMLTOPDF Utility to generate PDF.
        /// </summary>
        /// <param name="requestDTO">Request object applied to JSON model binder.</param>
        /// <returns>File with "application/pdf" MIME type or HttpStatusCodeResult with error message.</returns>
        [HttpPost]
        public ActionResult Generate([FromJson] PDFRequestDTO requestDTO)
        {
            // A body the JSON binder could not turn into a PDFRequestDTO arrives as null and is
            // rejected before any work starts.
            if (requestDTO == null)
            {
                return new HttpStatusCodeResult(400, "Request object is null or is in wrong format.");
            }

            // A title-block image id of -1 means no image. The flag must be set before
            // LoadImagesFromDB and OrderImages run, because both read it.
            hasTitleBlockImage = requestDTO.Settings.TitleBlock != null
                                 && requestDTO.Settings.TitleBlock.Image != null
                                 && ((requestDTO.Settings.TitleBlock.Image.Id != -1));
            Stopwatch sw = new Stopwatch();
            Stopwatch swFull = new Stopwatch();
            swFull.Start();
            // The log path sits in the directory of the requested save path, or in the system temp
            // folder when no save path is given.
            string performanceLogFileName =
                !string.IsNullOrWhiteSpace(requestDTO.Settings.SaveFileByPath) && new FileInfo(requestDTO.Settings.SaveFileByPath).Directory != null?
                Path.Combine(new FileInfo(requestDTO.Settings.SaveFileByPath).Directory.ToString(), "report_performance_log.txt")
                : Path.Combine(Path.GetTempPath(), "report_performance_log.txt");

            //Request has been parsed successfully

            byte[] file = null;
            // Set by SaveReportFile only in save-to-disk mode. It stays null otherwise, which the
            // inline response below relies on to pick its default file name.
            string pathForSaving = null;

            // Set only by the catch blocks. A null value after the try means the PDF bytes in file
            // are ready.
            HttpStatusCodeResult error = null;

            // Every step that touches files, the database, the view engine or the converter is
            // inside this try, so its failures become HTTP status codes instead of unhandled
            // exceptions.
            try
            {
                log.Debug("Starting pdf generation controller");
                log.Debug(string.Format("images used: {0}", requestDTO.ImagesIds.Length));
                log.Debug(string.Format("template: {0}", requestDTO.Settings.Template));
                //
                // Load images info from database
                sw.Start();
                // Returns only ids that exist in the database and in no guaranteed order.
                // OrderImages restores the request's order next.
                List<ImageDBG> images = LoadImagesFromDB(requestDTO);
                sw.Restart(); 
                log.Debug(string.Format("db time: {0}", sw.Elapsed));
                
                //
                //Sort images
                images = OrderImages(images, requestDTO);

                //
                //Check if there is titleblock image and remove it from list
                ImageDBG titleblockImageDTO = null;
                // OrderImages puts the title-block image first and clears the flag if that image
                // was not found. So when the flag is still set, element 0 is the title block, and
                // removing it leaves images in step with requestDTO.ImagesIds.
                if (hasTitleBlockImage)
                {
                    titleblockImageDTO = images[0];
                    images.RemoveAt(0);
                }
                else
                {
                    // Keeps ReportModel from receiving a title-block image when the request had
                    // none or its id was not in the database.
                    titleblockImageDTO = null;
                }

                //
                //Copy images localy if needed
                sw.Restart();
                // Fills in the Path of each entry in requestDTO.ImagesIds. This depends on images
                // and ImagesIds having the same length and order after the title block is removed.
                CopyImagesToWorkingDirectory(images, requestDTO);
                sw.Stop();
                log.Debug(string.Format("time of images copying and convertion: {0}", sw.Elapsed));

                //
                //Create report model
                ReportModel reportModel;
                // The ReportImagesDomain app setting, when present, overrides the host and port of
                // the current request. The value is passed to ReportModel and to the footer logo
                // URL.
                string reportDomen = string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReportImagesDomain"])
                                        ? Request.Url.Authority
                                        : ConfigurationManager.AppSettings["ReportImagesDomain"];
               
                // A full model is built only when at least one image remains and the request asks
                // for standard or custom fields. Otherwise the view renders an empty model.
                if (images.Count > 0 && (requestDTO.ImageInfoSpecification != null || requestDTO.CustomIds != null))
                {
                    reportModel = new ReportModel(requestDTO, images, titleblockImageDTO, reportDomen);
                }
                else
                {
                    reportModel = new ReportModel();
                }

                //
                //Render final html
                sw.Restart();
                // Renders "Generate" as a partial view, so no layout page is applied.
                string finalHtml = RenderRazorViewToString("Generate", reportModel);
                sw.Stop();
                log.Debug(string.Format("html rendering: {0}", sw.Elapsed));
                // Writes a copy of the rendered HTML next to the save target, named after the
                // template. The empty catch means any failure here never stops PDF generation,
                // including a null save path, a missing directory or the temp-folder check below.
                try{
                // Path.Combine returns the second path unchanged when it is rooted, so a rooted
                // save path is checked as it stands against the temp folder.
                string  workDir = new FileInfo(Path.Combine(Path.GetTempPath(), requestDTO.Settings.SaveFileByPath)).Directory.ToString();
                // The trailing "/" lets a directory equal to the temp path itself pass the prefix
                // test.
                if (!(workDir + "/").StartsWith(Path.GetTempPath())) throw new UnauthorizedAccessException();
                System.IO.File.WriteAllText(Path.Combine(workDir, string.Format("Report_{0}.html", requestDTO.Settings.Template)), finalHtml);
                }catch{}
                //
                //Set up converter
                WkHtmlConverter converter = new WkHtmlConverter();

                string footerHtml = null;
                string headerHtml = null;

                //
                //Render header
                if (requestDTO.Header != null)
                {
                    // Header and footer share one embedded template resource. The builder tells
                    // them apart by whether the settings object is a FooterSection.
                    RunningSectionBuilder sectionBuilder = new RunningSectionBuilder("LorroRiaPermissions.content.PDF.running-section-template.txt",
                                                                                     requestDTO.Header, reportDomen, reportModel);

                    // The header or footer HTML is null when the request leaves that section out
                    // or the template resource cannot be read. In either case the converter gets
                    // no such section.
                    headerHtml = sectionBuilder.RenderSection("header", requestDTO.Header.UseSeparator);
                }

                //
                //Render footer
                if (requestDTO.Footer != null)
                {
                    RunningSectionBuilder sectionBuilder = new RunningSectionBuilder("LorroRiaPermissions.content.PDF.running-section-template.txt",
                                                                                     requestDTO.Footer, reportDomen, reportModel);

                    footerHtml = sectionBuilder.RenderSection("footer", requestDTO.Footer.UseSeparator);
                }
             
                //
                //Set margins and generate pdf
                sw.Restart();
                // Passes the footer before the header. The two margin values are CSS-style length
                // strings.
                file = converter.ConvertToPdf(finalHtml, footerHtml, headerHtml, "0.75cm", "2cm");
                sw.Stop();
                log.Debug(string.Format("pdf rendering: {0}", sw.Elapsed));
                
                //
                //Write File if needed
                SaveReportFile(requestDTO, file, out pathForSaving);
                swFull.Stop();
                log.Debug(string.Format("total time: {0}", swFull.Elapsed));
            }
            catch (DirectoryNotFoundException)
            {
                // Raised when a directory in the save path does not exist at write time.
                error = new HttpStatusCodeResult(400, "Incorrect path. One of directories is not found.");
            }
            catch (UnauthorizedAccessException)
            {
                // Raised by the temp-folder prefix check in SaveReportFile, as well as by
                // file-system permission failures.
                error = new HttpStatusCodeResult(400, "The caller does not have the required permission.");
            }
            catch (SecurityException)
            {
                error = new HttpStatusCodeResult(500, "The caller does not have the required permission.");
            }
            catch (Exception e)
            {
                // This includes the ArgumentException from a wrong or missing file extension, so
                // the client sees that message with a 500.
                error = new HttpStatusCodeResult(500, e.Message);
            }

            if (error == null)
            {
                //No errors encountered - send pdf report.
                if (string.IsNullOrWhiteSpace(requestDTO.Settings.SaveFileByPath))
                {
                    // pathForSaving is null in inline mode, and Path.GetFileName(null) returns
                    // null, so the name falls back to "DBGReport" plus the current date and time.
                    ContentDisposition cd = new ContentDisposition { Inline = true, FileName = Path.GetFileName(pathForSaving) ?? string.Format("DBGReport {0}.pdf", DateTime.Now.ToString("MM/dd/yyyy H-mm")) };
                    Response.AddHeader("Content-Disposition", cd.ToString());
                    // Sends the PDF bytes in the response body. The Content-Disposition header
                    // asks the browser to show the file rather than download it.
                    return File(file, "application/pdf");
                }
                //If "save to a file" mode is used - the report is saved to the disk on the server
                return new HttpStatusCodeResult(200, "File succesfully created!");
            }
            else
            {
                //return error
                return error;
            }
        }

        /// <summary>
        /// DEBUG ONLY. DO NOT USE!
        /// </summary>
        /// <returns>Debug</returns>
        [HttpGet]
        public JsonResult Generate()
        {
            // Builds a complete sample request and returns it as JSON, showing the shape that the
            // POST Generate expects. It does not generate anything.
            PDFRequestDTO request = new PDFRequestDTO();
            request.ImagesIds = new ImageDTO[]{
                new ImageDTO(){Id = 19},
                new ImageDTO(){Id = 20},
                new ImageDTO(){Id = 21},
                new ImageDTO(){Id = 22},
                new ImageDTO(){Id = 23},
                new ImageDTO(){Id = 24},
                new ImageDTO(){Id = 25},
                new ImageDTO(){Id = 26},
                new ImageDTO(){Id = 27},
                new ImageDTO(){Id = 28},
                new ImageDTO(){Id = 29},
                new ImageDTO(){Id = 30},
                new ImageDTO(){Id = 31},
                new ImageDTO(){Id = 32},
                new ImageDTO(){Id = 33},
                new ImageDTO(){Id = 34}                
            };
            // An empty custom-id array still counts as non-null, which is enough for the
            // full-model branch in the POST action.
            request.CustomIds = new int[] { };
            request.ImageInfoSpecification = new ImageInfoSpec
                {
                    ShowDescription = true,
                    ShowTitle = true,
                    ShowAuthor = true,
                    ShowSubject = false,
                    ShowWidth = true,
                    ShowHeight = true,
                    ShowEquipmentMaker = true,
                    ShowCameraModel = true,
                    ShowFocalLength = true,
                    ShowFNumber = true,
                    ShowIso = true,
                    ShowLightSource = true,
                    ShowExifVersion = true,
                    ShowDateTaken = true,
                    ShowIsWithFlash = true,
                    ShowExposureNumber = true,
                    ShowExposureString = true,
                    ShowApertureNumber = true,
                    ShowApertureString = false,
                    ShowKeywords = true,
                    ShowNotes = false,
                    ShowLatitude = true,
                    ShowLongitude = true,
                    ShowAltitude = true,
                    ShowAltitudeRef = true,
                    ShowDirection = true,
                    ShowDirectionRef = true,
                    ShowTrack = true,
                    ShowZoomLevel = true,
                    ShowMapType = false,
                    ShowHeadline = true,
                    ShowIPTCSubjectCode = true,
                    ShowDescriptionWriter = true,
                    ShowDateCreated = true,
                    ShowIPTCScene = true,
                    ShowImgLocation = true,
                    ShowImgCity = true,
                    ShowImgStateProvince = true,
                    ShowImgCountry = true,
                    ShowImgISOCountryCode = true,
                    ShowCreatorsJobTitle = true,
                    ShowCreatorsAddress = true,
                    ShowCreatorsCity = true,
                    ShowCreatorsStateProvince = true,
                    ShowCreatorsPostalCode = true,
                    ShowCreatorsCountry = true,
                    ShowCreatorsPhones = true,
                    ShowCreatorsEmails = true,
                    ShowCreatorsWebsites = true,
                    ShowJobIdentifier = true,
                    ShowInstructions = true,
                    ShowProvider = true,
                    ShowSource = true,
                    ShowCopyrightNotice = true,
                    ShowRightsUsageTerms = true,
                    ShowUrgency = true,
                    ShowCategory = true,
                    ShowCategoriesSupp = false,
                    ShowImageLocation = true,
                    ShowImageState = true,
                    ShowFileSize = true
                };
            // The sample save path is not under the temp folder, so posting this exact request
            // would fail the temp-folder check in SaveReportFile.
            request.Settings = new Settings
                                   {
                                       Font = new FontSettings
                                                  {
                                                      BlockFontSize = FontSize.Small,
                                                      BlockTitleFontSize = FontSize.XLarge,
                                                      FontFamily = FontFamily.TimesNewRoman,
                                                      GoogleFont = new GoogleFont
                                                                       {
                                                                           FontFamily = "Open Sans",
                                                                           GenericFamily = "serif"
                                                                       }
                                                  },
                                       Template = Template.template1,
                                       TableTextLayout = true,
                                       SaveFileByPath = @"Volume:\Folder1\Folder2\Folder3\FileName.pdf",
                                        IsAllowEmpty = true,
                                       UseBlockSeparator = true,
                                       TitleBlock = new TitleBlockSettings
                                           {
                                               CustomIds = new int[] {1, 2},
                                               InfoSpecification = new ImageInfoSpec
                                               {
                                                   ShowDescription = true,
                                                   ShowTitle = true,
                                                   ShowAuthor = true,
                                                   ShowSubject = true,
                                                   ShowWidth = true,
                                                   ShowHeight = true,
                                                   ShowEquipmentMaker = true,
                                                   ShowCameraModel = true,
                                                   ShowFocalLength = false,
                                                   ShowFNumber = false,
                                                   ShowIso = false,
                                                   ShowLightSource = false,
                                                   ShowExifVersion = false,
                                                   ShowDateTaken = false,
                                                   ShowIsWithFlash = false,
                                                   ShowExposureNumber = false,
                                                   ShowExposureString = false,
                                                   ShowApertureNumber = false,
                                                   ShowApertureString = false,
                                                   ShowKeywords = false,
                                                   ShowNotes = false,
                                                   ShowLatitude = false,
                                                   ShowLongitude = false,
                                                   ShowAltitude = false,
                                                   ShowAltitudeRef = false,
                                                   ShowDirection = false,
                                                   ShowDirectionRef = false,
                                                   ShowTrack = false,
                                                   ShowZoomLevel = false,
                                                   ShowMapType = false,
                                                   ShowHeadline = false,
                                                   ShowIPTCSubjectCode = false,
                                                   ShowDescriptionWriter = false,
                                                   ShowDateCreated = false,
                                                   ShowIPTCScene = false,
                                                   ShowImgLocation = false,
                                                   ShowImgCity = false,
                                                   ShowImgStateProvince = false,
                                                   ShowImgCountry = false,
                                                   ShowImgISOCountryCode = false,
                                                   ShowCreatorsJobTitle = false,
                                                   ShowCreatorsAddress = false,
                                                   ShowCreatorsCity = false,
                                                   ShowCreatorsStateProvince = false,
                                                   ShowCreatorsPostalCode = false,
                                                   ShowCreatorsCountry = false,
                                                   ShowCreatorsPhones = false,
                                                   ShowCreatorsEmails = false,
                                                   ShowCreatorsWebsites = false,
                                                   ShowJobIdentifier = false,
                                                   ShowInstructions = false,
                                                   ShowProvider = false,
                                                   ShowSource = false,
                                                   ShowCopyrightNotice = false,
                                                   ShowRightsUsageTerms = false,
                                                   ShowUrgency = false,
                                                   ShowCategory = false,
                                                   ShowCategoriesSupp = false,
                                                   ShowImageLocation = false,
                                                   ShowImageState = false,
                                               }
                                           }
                                   };
            // A plain RunningSection, so the builder treats it as a header and never adds a logo.
            request.Header = new RunningSection()
                                 {
                                     FirstPageOnly = false,
                                     PageNumbers = new PageNumbers
                                                       {
                                                           PageNumberFormat = PageNumberFormat.PageXofY,
                                                           Position = HorizontalPosition.Right
                                                       },
                                     Text = new RunningSectionText
                                                {
                                                    Text =
                                                        @"Lorem ipsum dolor sit amet, consectetur adipiscing elit. Sed porta vulputate aliquet. Nunc in faucibus arcu. Proin sit amet bibendum.",
                                                    Position = HorizontalPosition.Center
                                                },
                                     UseSeparator = true
                                 };
            // Using FooterSection makes the builder add the logo. Because Id is non-zero, the logo
            // is loaded from the download URL and Path is ignored.
            request.Footer = new FooterSection()
            {
                FirstPageOnly = true,
                Image = new RunningSectionImage
                           {
                               Id = 176,
                               Path = null,
                               Position = HorizontalPosition.Left,
                           },
                PageNumbers = new PageNumbers
                {
                    PageNumberFormat = PageNumberFormat.PageXofY,
                    Position = HorizontalPosition.Right
                },
                Text = new RunningSectionText
                {
                    Text =
                        @"Lorem ipsum dolor sit amet.",
                    Position = HorizontalPosition.Center
                },
                UseSeparator = true
            };
            // AllowGet is needed because MVC refuses to return JSON to a GET request by default.
            return Json(request, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Performs shutdown of konverted instance with given converter type.
        /// </summary>
        /// <param name="converter">Converter type. At this moment only "pdf" value supported for PDF Converter.</param>
        /// <returns>Returns status to browser</returns>
        [HttpPost]
        public HttpStatusCodeResult ShutDown(string converter)
        {
            // Any converter name other than "pdf" gets a bare 400 with no message.
            if (converter != "pdf")
                return new HttpStatusCodeResult(400);

            try
            {
                // Shuts down the converter shared through WkHtmlConverter's static method. The
                // success message says the server must be reloaded before new conversions.
                WkHtmlConverter.ShutDownPdfConverter();
                return new HttpStatusCodeResult(200, "Converter sucessfully shut down. You need to reload server for new convertions");
            }
            catch (ObjectDisposedException)
            {
                // The ObjectDisposedException from the shutdown call is reported as 501, meaning
                // no converter was running.
                return new HttpStatusCodeResult(501, "Converter have not been initialized yet!");
            }
            catch (Exception e)
            {
                return new HttpStatusCodeResult(500, e.Message);
            }
        }


        /// <summary>
        /// Renders razor view with given model to a string.
        /// </summary>
        /// <param name="viewName">Name of view file</param>
        /// <param name="model">Object model to render</param>
        /// <returns>Generated HTML in string format</returns>
        private string RenderRazorViewToString(string viewName, object model)
        {
            // The model is passed through the controller's ViewData, which the ViewContext below
            // hands to the view.
            ViewData.Model = model;
            using (var sw = new StringWriter())
            {
                // FindPartialView searches without a layout. If the view is missing, View is null
                // and the next lines throw, which Generate turns into a 500.
                var viewResult = ViewEngines.Engines.FindPartialView(ControllerContext, viewName);
                var viewContext = new ViewContext(ControllerContext, viewResult.View, ViewData, TempData, sw);
                viewResult.View.Render(viewContext, sw);
                // Releasing the view lets the view engine clean up whatever it allocated for this
                // render.
                viewResult.ViewEngine.ReleaseView(ControllerContext, viewResult.View);
                return sw.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// Load images from database using request object. Also loads images that needed for title block if it stated to be used.     
        /// </summary>
        /// <param name="requestDTO">Request object</param>
        /// <returns></returns>
        private List<ImageDBG> LoadImagesFromDB(PDFRequestDTO requestDTO)
        {
            // Copies the requested ids so that adding the title-block id does not change the
            // request.
            List<int> IdList = requestDTO.ImagesIds.Select(x => x.Id).ToList();
            if (hasTitleBlockImage)
            {
                // The title-block image comes back in the same query as the report images.
                // OrderImages later moves it to the front.
                IdList.Add(requestDTO.Settings.TitleBlock.Image.Id);
            }

            // The left outer joins load related metadata in this one query, and images without
            // such rows are still returned. Joining one-to-many collections repeats each image
            // row, so Distinct cuts the list back to one entry per loaded image. Ids not found in
            // the database are simply missing from the result.
            List<ImageDBG> images =
              NHibernateManager.FluentSession.CreateCriteria<ImageDBG>()
                      .CreateAlias("ImageCustomMetadatas", "icm", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageLog", "il", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageInfo", "ii", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageGPS", "igps", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageIPTC", "iptc", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageAttributes", "ia", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("ImageKeywords", "ik", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .CreateAlias("FullTextSearch", "fts", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                      .Add(Restrictions.In("Id", IdList))
                      .List<ImageDBG>().Distinct().ToList();
            return images;
        }

        /// <summary>
        /// Save file to the disk if path is specified, inside the temp folder. Throws exception if selected save method is not valid file.
        /// </summary>
        /// <param name="requestDTO">Request data</param>
        /// <param name="file">Report file to save</param>
        /// <param name="path">OUT field - if file saved to the server - returns file path</param>
        private void SaveReportFile(PDFRequestDTO requestDTO, byte[] file, out string path)
        {
            if (!string.IsNullOrWhiteSpace(requestDTO.Settings.SaveFileByPath))
            {
                // GetFullPath resolves "..", so the prefix test sees the real target. For example,
                // "reports/a.pdf" resolves to a path under temp and passes, while "../a.pdf"
                // resolves outside temp and is refused.
                path = Path.GetFullPath(Path.Combine(Path.GetTempPath(), requestDTO.Settings.SaveFileByPath));
                if (!path.StartsWith(Path.GetTempPath()))
                {
                    // Generate maps this exception to a 400.
                    throw new UnauthorizedAccessException();
                }
                if (Path.HasExtension(path))
                {
                    // The comparison is exact, so ".PDF" or ".Pdf" is rejected as well.
                    if (Path.GetExtension(path) != ".pdf")
                    {
                        throw new ArgumentException("Incorrect file extension. Only \"*.pdf\" extension can be used.");
                    }
                }
                else
                {
                    // A path with no extension, such as a bare folder, counts as missing a file
                    // name.
                    throw new ArgumentException("File name is not specified");
                }

                // Overwrites any existing file. A missing directory throws
                // DirectoryNotFoundException, which Generate maps to a 400.
                System.IO.File.WriteAllBytes(path, file);
            }
            else
            {
                // An out parameter must be assigned on every path. Null tells Generate to send the
                // PDF inline.
                path = null;
            }
        }

        /// <summary>
        /// Orders images according to client logic.
        /// </summary>
        /// <param name="images">List to order</param>
        /// <param name="requestDTO">Request object that contains ordering list</param>
        /// <returns>Ordered list of images</returns>
        private List<ImageDBG> OrderImages(List<ImageDBG> images, PDFRequestDTO requestDTO)
        {
            // The wanted order: the title-block image first when there is one, then the report
            // images as the request lists them.
            List<ImageDTO> orderUsHan;
            if (hasTitleBlockImage)
            {
                orderUsHan = new List<ImageDTO> { requestDTO.Settings.TitleBlock.Image };
                orderUsHan.AddRange(requestDTO.ImagesIds);
            }
            else
            {
                orderUsHan = requestDTO.ImagesIds.ToList();
            }

            // Ids that are not in the database are left out, and so are their entries in the request.
            List<int> orders = orderUsHan.Select(x => x.Id).Where(id => images.Any(im => im.Id == id)).ToList();
            // If the title-block id was not found, the flag is cleared. Generate then keeps
            // element 0 as a report image instead of removing it.
            hasTitleBlockImage = hasTitleBlockImage && orders.Contains(requestDTO.Settings.TitleBlock.Image.Id);
            // Drops entries for missing images from the request itself, so ImagesIds lines up
            // one-to-one with the report images that CopyImagesToWorkingDirectory walks by index.
            // In the example, ImagesIds becomes 5, 3.
            requestDTO.ImagesIds = requestDTO.ImagesIds.Where(x => orders.Contains(x.Id)).ToArray();
            ImageDBG[] loadedImages = new ImageDBG[images.Count];
            // ToDictionary relies on the Distinct in LoadImagesFromDB, because a repeated id would
            // throw here.
            Dictionary<int, ImageDBG> dictionary = images.ToDictionary(im => im.Id);

            for (int i = 0; i < images.Count; i++)
            {
                // Slot i receives the image whose id is in position i of the requested order. In
                // the example, the result is 7, 5, 3.
                loadedImages[i] = dictionary[orders[i]];
            }

            return loadedImages.ToList();
        }

        /// <summary>
        /// Copies images to temp folder if needed
        /// </summary>
        /// <param name="images">Images DTO object</param>
        /// <param name="requestDTO">Request object</param>
        private void CopyImagesToWorkingDirectory(List<ImageDBG> images, PDFRequestDTO requestDTO)
        {
            // Indexes ImagesIds alongside images. OrderImages and the title-block removal in
            // Generate keep the two aligned.
            var orderedDTO = requestDTO.ImagesIds;
            // Maps the site-relative /files/tempDownload folder to a physical directory through
            // the current HTTP context, so this only works inside a web request.
            string tempFolder = System.Web.HttpContext.Current.Server.MapPath("/files/tempDownload");

            for (int i = 0; i < images.Count; i++)
            {
                // An entry with its own Path skips the copy step. Its path is kept, and it is
                // rewritten through FileInfo only when the file exists.
                if (!string.IsNullOrWhiteSpace(orderedDTO[i].Path))
                {

                    if (System.IO.File.Exists(orderedDTO[i].Path))
                    {
                        orderedDTO[i].Path = new FileInfo(orderedDTO[i].Path).ToString();
                    }
                   
                    continue;
                }
                //
                //Copy file
                int imgMaxWidth;
                int imgMaxHeight;
                //Size constraints for 3 pictures pages
                if (requestDTO.Settings.Template == Template.template8 || requestDTO.Settings.Template == Template.template9)
                {
                    // Example: template8 limits the prepared image to 1024 by 768, while template1
                    // limits it to 800 by 600.
                    imgMaxWidth = 1024;
                    imgMaxHeight = 768;
                }
                else
                {
                    imgMaxWidth = 800;
                    imgMaxHeight = 600;
                }
                // Asks the platform file helper for a prepared file in the temp download folder,
                // using the image's stored location, its last modification time and its file name.
                // The returned path replaces the entry's Path, which the report model reads later.
                orderedDTO[i].Path = FileUtils.GetPlatformFileUtils().GetDownloadFileName(images[i].ImageLocation,
                                                                                                images[i].ImageLog.
                                                                                                    LastFileModification
                                                                                                    , images[i].FileName,
                                                                                                tempFolder,
                                                                                                imgMaxWidth,
                                                                                                imgMaxHeight, false);

            }
        }

        /// <summary>
        /// Flag - TRUE if request has HasTitleBlockImage. Set inside of Generate method.
        /// </summary>
        private bool hasTitleBlockImage = false;

        /// <summary>
        /// Log.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Builds the HTML for one running section, either the header or the footer. It fills an
        /// embedded template with a one-row table of up to three cells and sets a font style. Each
        /// instance is meant to be rendered once.
        /// </summary>
        private class RunningSectionBuilder
        {
            /// <summary>
            /// Name of the assembly resource that holds the section template.
            /// </summary>
            private readonly string _manifestFileName;
            private RunningSection _settings;
            private readonly string _reportDomen;
            private readonly ReportModel _reportModel;
            /// <summary>
            /// True only when the settings object is a FooterSection, and only then is a logo
            /// added.
            /// </summary>
            private bool _isFooter;
            /// <summary>
            /// Holds the template text as read, and then the result as each placeholder is
            /// replaced.
            /// </summary>
            private string _manifestFileContent;
            /// <summary>
            /// Three table cells, indexed by the integer value of a HorizontalPosition. A position
            /// left empty stays null, and String.Join writes it as an empty string.
            /// </summary>
            private string[] _sectionContent;

            /// <summary>
            /// Createes new instance of Builder.
            /// </summary>
            /// <param name="htmlManifestFile">Template used</param>
            /// <param name="settings">Header/Footer object</param>
            /// <param name="reportDomen">URL to images</param>
            /// <param name="reportModel">Model of the report.</param>
            public RunningSectionBuilder(string htmlManifestFile, RunningSection settings, string reportDomen, ReportModel reportModel)
            {
                // The constructor only stores its inputs. No resource is read until RenderSection
                // is called.
                _manifestFileName = htmlManifestFile;
                _isFooter = settings is FooterSection;
                _settings = settings;
                _reportDomen = reportDomen;
                _reportModel = reportModel;
                _sectionContent = new string[3];
            }

            /// <summary>
            /// Reads manifest file
            /// </summary>
            private void _ReadHtmlFile()
            {
                // Reads from the assembly this code runs in, so the template must be compiled into
                // it as an embedded resource.
                Assembly thisExe = Assembly.GetExecutingAssembly();
                // If the resource is missing, this returns null and the StreamReader constructor
                // throws. RenderSection catches that and returns null.
                using (Stream stream = thisExe.GetManifestResourceStream(_manifestFileName))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        _manifestFileContent = reader.ReadToEnd();
                    }
                }
            }

            /// <summary>
            /// Adds page numbering to html template
            /// </summary>
            private void _SetPageNumbers()
            {
                //Available positions
                if (_settings.PageNumbers != null)
                {
                    StringBuilder sb = new StringBuilder();
                    // The cell alignment is the lower-case enum name, for example Right becomes
                    // "right". The fixed 150px width keeps the numbering cell from changing width.
                    sb.AppendLine("<th style='text-align:" + Enum.GetName(typeof(HorizontalPosition), _settings.PageNumbers.Position).ToLower() + "; width:150px'>");
                    sb.AppendLine("<div id='page-numbers'>");
                    // Both Number and any other format produce only the page number. Only PageXofY
                    // adds the text "of" and the total.
                    switch (_settings.PageNumbers.PageNumberFormat)
                    {
                        case PageNumberFormat.Number:
                            // The spans are left empty here. The classes page and topage mark
                            // where the current page number and the total go.
                            sb.AppendLine("<span class='page'></span>");
                            break;
                        case PageNumberFormat.PageXofY:
                            sb.AppendLine("Page <span class='page'></span> of <span class='topage'></span>");
                            break;
                        default:
                            sb.AppendLine("<span class='page'></span>");
                            break;
                    }
                    sb.AppendLine("</div>");
                    sb.AppendLine("</th>");
                    // The cell goes into the slot for its position. Text or a logo set later at
                    // the same position replaces it.
                    _sectionContent[(int)_settings.PageNumbers.Position] = sb.ToString();
                }
            }

            /// <summary>
            /// Adds section text to html template
            /// </summary>
            private void _SetSectionText()
            {
                //Available positions
                if (_settings.Text != null)
                {
                    // The text is HTML-encoded, so markup in it shows as literal text. The cell is
                    // always centered, whatever slot it occupies.
                    _sectionContent[(int)_settings.Text.Position] = String.Format("<th style='text-align: center'><span id='text'>{0}</span></th>", HttpUtility.HtmlEncode(_settings.Text.Text));

                }
            }

            /// <summary>
            /// Adds company logo image if it is footer
            /// </summary>
            private void _SetLogoImage()
            {
                // Called only when _isFooter is true, so this cast always yields a FooterSection.
                FooterSection settings = _settings as FooterSection;

                if (settings.Image != null)
                {
                    // A non-zero Id points the image at the site's Download.aspx preview on the
                    // report domain. An Id of 0 uses the given Path as the src as it stands. The
                    // enum name, for example "Left", becomes the img align value.
                    _sectionContent[(int)settings.Image.Position] = settings.Image.Id != 0
                                                                        ? String.Format("<th><img src='http://{0}/Download.aspx?id={1}&preview=1' id='logo' align='{2}'></th>",
                                                                                _reportDomen, settings.Image.Id, Enum.GetName(typeof(HorizontalPosition), settings.Image.Position))
                                                                        : String.Format("<th><img src='{0}' id='logo' align='{1}'></th>",
                                                                             settings.Image.Path, Enum.GetName(typeof(HorizontalPosition), settings.Image.Position));
                }
            }

            /// <summary>
            /// Renders html section
            /// </summary>
            /// <param name="domId">Section Dom Id</param>
            /// <param name="separator">Should separation line be added?</param>
            /// <returns></returns>
            internal String RenderSection(string domId, bool separator)
            {
                // Reads the template again on every call. A missing resource makes the whole
                // section null, not a partial section.
                try
                {
                    _ReadHtmlFile();
                }
                catch
                {
                    return null;
                }
                // Fill order decides conflicts between the three steps: page numbers first, then
                // text, then the logo, so the last one written for a position wins.
                _SetPageNumbers();
                _SetSectionText();

                if (_isFooter)
                {
                    _SetLogoImage();
                }

                StringBuilder output = new StringBuilder();

                if (separator == true)
                {
                    // The separator class is the hook that the first-page-only script below uses
                    // to remove the border.
                    output.AppendFormat("<table id='{0}' class='{1}'>", domId, "separator");
                }
                else
                {
                    output.AppendFormat("<table id='{0}'>", domId);
                }

                output.AppendLine("<tr>");
                // Writes all three cells in slot order. Empty slots add nothing but a line break.
                output.AppendLine(String.Join(System.Environment.NewLine, _sectionContent));
                output.AppendLine("</tr>");

                output.AppendLine("</table>");
                StringBuilder pageloop = new StringBuilder();
                // The script uses doubled braces because AppendFormat treats single braces as
                // placeholders. On every page but the first, it hides the logo and text and
                // removes the separator border. Page numbers stay visible. The script reads the
                // current page from a vars object that it does not define itself.
                if (_settings.FirstPageOnly)
                {                  

                    pageloop.AppendFormat(@"if (vars['page'] != 1) {{
                                            if (document.querySelector('#{0} #logo')) {{
                                                document.querySelector('#{0} #logo').style.display = 'none';
                                            }}
                                            if (document.querySelector('#{0} #text')) {{
                                                document.querySelector('#{0} #text').style.display = 'none';
                                            }}
                                            if(document.querySelector('#{0}.separator')){{
                                               document.querySelector('#{0}.separator').style.border = 'none !important';
                                            }}
                                        }}", domId);
                }

                // An empty pageloop removes the placeholder, so no script is injected when the
                // section shows on every page.
                _manifestFileContent = _manifestFileContent.Replace("{pageloop}", pageloop.ToString());
                _manifestFileContent = _manifestFileContent.Replace("{content}", output.ToString());

                // A Google font takes precedence over the built-in font choice. Its link tag fills
                // {link}, and its family fills the body font rule.
                if (_reportModel.Settings.Font.GoogleFont != null && !String.IsNullOrWhiteSpace(_reportModel.Settings.Font.GoogleFont.FontFamily))
                {
                    GoogleFont googleFont = _reportModel.Settings.Font.GoogleFont;

                    _manifestFileContent = _manifestFileContent.Replace("{link}", googleFont.GetImportLinkTag());

                    // The generic family is appended after a space. For example, "Open Sans" with
                    // "serif" gives "font-family:Open Sans serif".
                    string font = googleFont.FontFamily + (String.IsNullOrWhiteSpace(googleFont.GenericFamily) ? "serif" : " " + googleFont.GenericFamily);

                    _manifestFileContent = _manifestFileContent.Replace("{style}",
                                                                          String.Format("body{{font-family:{0};}}",
                                                                                        font));
                }
                else
                {
                    // With no Google font, {link} is removed so that no empty placeholder is left
                    // in the page.
                    _manifestFileContent = _manifestFileContent.Replace("{link}", "");
                    string font;
                    switch (_reportModel.Settings.Font.FontFamily)
                    {
                        case FontFamily.TimesNewRoman:
                            font = "Times New Roman";
                            break;
                        case FontFamily.Arial:
                            font = "Arial";
                            break;
                        case FontFamily.Georgia:
                            font = "Georgia";
                            break;
                        // Any FontFamily value other than the three listed falls back to Times New
                        // Roman.
                        default:
                            font = "Times New roman";
                            break;
                    }

                    _manifestFileContent = _manifestFileContent.Replace("{style}", String.Format("body{{font-family:{0};}}", font));
                }

                // Returns the whole filled template, which Generate passes to the converter as the
                // header or footer HTML.
                return _manifestFileContent;
            }
        }
    }
}
