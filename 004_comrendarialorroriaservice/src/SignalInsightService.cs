/*
 * Renders a signal insight card for an image. It loads the ImageDBG by id through an NHibernate
 * session, turns its SignalInsight client data into red, amber and cyan parameter blocks, fills an
 * HTML template and converts the result to an image with WkHtmlConverter. MakeImageFromHtml drives
 * the flow, MakeHtmlForImage loads the data and builds the blocks, and FormHtml substitutes the
 * placeholders. The session is either supplied by the caller or opened here, and only a session
 * opened here is closed by Dispose. The signalInsight and color fields are overwritten on every
 * MakeHtmlForImage call, so one instance should serve one call at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.rendaria.lorroria.dao;
using NHibernate;
using com.rendaria.lorroria.util;
using System.Reflection;
using System.IO;
using System.Web;

namespace com.rendaria.lorroria.service
{
    public class SignalInsightService : IDisposable
    {
        #region Members

        /// <summary>
        /// True only when this instance opened the session itself; Dispose closes the session only
        /// in that case.
        /// </summary>
        private bool shouldCloseSession = false;
        private ISession session = null;
        private SignalInsight signalInsight = null;
        /// <summary>
        /// Maps each parameter name to its value for one zone color. They are rebuilt by every
        /// MakeHtmlForImage call and read only within that call.
        /// </summary>
        private Dictionary<string, double> cyan = null;
        private Dictionary<string, double> yellow = null;
        private Dictionary<string, double> red = null;
        /// <summary>
        /// Set by the debug constructor; it makes MakeImageFromHtml save its HTML, its result and a
        /// copy of the source into htmlDebugFolder.
        /// </summary>
        private bool isDebugMode = false;
        private string htmlDebugFolder;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        #endregion Members

        #region Constructors

        /// <summary>
        /// Uses a session owned by the caller. Dispose leaves it open, so the caller must close it.
        /// </summary>
        public SignalInsightService(ISession aSession)
        {
            session = aSession;
            shouldCloseSession = false;
        }

        /// <summary>
        /// Opens a new session from NHibernateContext.FluentFactory, which must be configured first
        /// or an ApplicationException is thrown. This instance owns that session.
        /// </summary>
        public SignalInsightService()
        {
            if (session == null)
            {
                shouldCloseSession = true;
                if (NHibernateContext.FluentFactory == null)
                {
                    throw new ApplicationException(
                        "NHibernateContext was not configured properly.");
                }

                session = NHibernateContext.FluentFactory.OpenSession();
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, so debug instances always open and own their
        /// session.
        /// </summary>
        public SignalInsightService(bool isDebug, string htmlDebugFolder)
            : this()
        {
            isDebugMode = isDebug;
            this.htmlDebugFolder = htmlDebugFolder;
        }

        #endregion Constructors

        public void Dispose()
        {
            if (shouldCloseSession)
            {

                session.Close();
                session = null;
            }
        }

        #region Methods

        /// <summary>
        /// Static pass-through to WkHtmlConverter.ShutDownConverter that uses no instance state.
        /// </summary>
        public static void ShutDownConverter()
        {
            WkHtmlConverter.ShutDownConverter();
        }

        /// <summary>
        /// Returns the rendered card as bytes from WkHtmlConverter. withImage chooses the size
        /// argument "997" or "370", and both branches pass "png" and "80" unchanged.
        /// </summary>
        public byte[] MakeImageFromHtml(int id, bool isReproduce, bool withImage, string imageName = "")
        {
            byte[] imageBytes;
            string imgSize;

            if (withImage)
            {
                imgSize = "997";
            }
            else
            {
                imgSize = "370";
            }

            var image = new ImageDBG();
            // The loaded image is passed to MakeHtmlForImage as imageDbg so the record is not
            // fetched a second time.
            image = session.Get<ImageDBG>(id);

            // generate a filename from the image, so we get what type the file is without actually attempting to create the original
            var thumbTempFile = FileUtils.GetPlatformFileUtils().GetDownloadFileName(image.ImageLocation, DateTime.Now, image.FileName, Path.GetTempPath());

            // Debug mode saves the HTML, the rendered result and a copy of the source under one
            // GUID in htmlDebugFolder; the copy is made only when thumbTempFile exists.
            if (isDebugMode)
            {
                string html = MakeHtmlForImage(id, isReproduce, withImage, imageName, thumbTempFile, imageDbg: image);
                var converter = new WkHtmlConverter();
                imageBytes = converter.ConvertToImage(html, "png", "80", imgSize);
                converter = null;

                // generating guid
                string guid = Guid.NewGuid().ToString();
                // saving result to files
                string htmlToCreateFinalFileName = Path.Combine(htmlDebugFolder, guid + ".html");
                string resultFileName = Path.Combine(htmlDebugFolder, guid + ".result.jpg");
                string sourceFileName = Path.Combine(htmlDebugFolder, guid + ".source.jpg");
                if (File.Exists(thumbTempFile))
                    File.Copy(thumbTempFile, sourceFileName);
                File.WriteAllBytes(resultFileName, imageBytes);
                File.WriteAllText(htmlToCreateFinalFileName, html);
            }
            else
            {
                // Outside debug mode imagePath is empty, so MakeHtmlForImage builds its own file
                // name under its working directory, which is the system temp folder by default.
                string html = MakeHtmlForImage(id, isReproduce, withImage, imageName, "", imageDbg: image);
                // converting html to image
                var converter = new WkHtmlConverter();
                imageBytes = converter.ConvertToImage(html, "png", "80", imgSize);
                converter = null;
            }
            // The temporary file is removed in both modes. Any failure, including a missing file,
            // is swallowed so the rendered bytes are still returned.
            try
            {
                File.Delete(thumbTempFile);
            }
            catch { }
            return imageBytes;
        }

        /// <summary>
        /// Builds the card HTML. Blank optional arguments fall back as follows: the template to the
        /// embedded layout resource, stylesPath to a fixed styles.css under the current directory
        /// (also when the given file is missing), workingDir to the temp folder, and imagePath to a
        /// generated download file name. Returns null when no ImageDBG exists for id.
        /// </summary>
        public string MakeHtmlForImage(int id, bool isReproduce, bool withImage,
            string imageName = "", string imagePath = "", string htmlTemplate = "", string stylesPath = "", string workingDir = "",
            ImageDBG imageDbg = null, bool? moderate = null, bool? individual = null, bool? group = null)
        {


            // preparing default values
            string html = htmlTemplate;
            string stylesPathExpanded = (!string.IsNullOrWhiteSpace(stylesPath) && System.IO.File.Exists(stylesPath))
                ? stylesPath
                : Path.Combine(Directory.GetCurrentDirectory(), "LorroRiaPermissions", "bin", "content", "styles.css");
            string workingDirExpanded = string.IsNullOrWhiteSpace(workingDir)
                                            ? Path.GetTempPath()
                                            : workingDir;
            // getting image itself
            var image = imageDbg ?? session.Get<ImageDBG>(id);
            // if there is no image in the database
            if (image == null)
            {
                return null;
            }

            // generate a filename from the image, so we get what type the file is without actually attempting to create the original
            string thumbTempFileExpanded = string.IsNullOrWhiteSpace(imagePath)
                                               ? FileUtils.GetPlatformFileUtils().GetDownloadFileName(image.ImageLocation, DateTime.Now, image.FileName, workingDirExpanded)
                                               : imagePath;

            // getting defaults from config
            var defaults = session.Load<ConfigSettings>("DBG_Default_UI_User");
            // Each nullable flag overrides the DBG_Default_UI_User config only when it is given.
            // individual falls back to ClientSettingsScore.
            var moderateExpanded = moderate ?? defaults.ClientSettingsModerate;
            var groupExpanded = group ?? defaults.ClientSettingsGroup;
            var individualExpanded = individual ?? defaults.ClientSettingsScore;


            // getting data
            log.Info("Loading custom metadata for image");
            // The result is kept in the signalInsight field and supplies both the subject fallback
            // and the color parameters below.
            signalInsight = (SignalInsight)image.ClientData;
            log.Info("Custom metadata loaded");

            #region filling out insight paramenters
            // if there is no image name
            if (imageName == "")
            {
                // Only an empty string triggers the fallback to the insight's Subject; a null
                // imageName is passed on unchanged.
                imageName = signalInsight.Subject;
            }
            log.Info("Building vaules for colors");
            // All three color maps are built with the same resolved individual, group and moderate
            // flags.
            cyan = signalInsight.GetParametersAndValuesForColor(ZoneColor.Cyan, individualExpanded, groupExpanded, moderateExpanded);
            yellow = signalInsight.GetParametersAndValuesForColor(ZoneColor.Yellow, individualExpanded, groupExpanded, moderateExpanded);
            red = signalInsight.GetParametersAndValuesForColor(ZoneColor.Red, individualExpanded, groupExpanded, moderateExpanded);
            log.Info("Values for colors made");


            #endregion filling out insight paramenters

            #region preparing html itself

            // if there is no template was privided to method we will use one from resource
            if (string.IsNullOrWhiteSpace(html))
            {
                // The resource name must match the embedded layout file. If
                // GetManifestResourceStream returns null, the StreamReader constructor throws
                // ArgumentNullException.
                Assembly assembly = Assembly.GetExecutingAssembly();
                string resourceName = String.Format("com.rendaria.lorroria.service.content.layoutForImageConverter.txt");
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                using (var sr = new StreamReader(stream))
                    html = sr.ReadToEnd();
            }
            log.Info("Building html");
            // putting path to styles.css
            html = html.Replace("{{stylePath}}", stylesPathExpanded);

            // inserting parameters and values to one block , depanding on color
            string blockOfRedParameters = FormBlockOfParameters("color-red", red, true);
            string blockOfYellowParameters = FormBlockOfParameters("color-amber", yellow, false);
            string blockOfCyanParameters = FormBlockOfParameters("color-cyan", cyan, false);

            // inserting zone name
            string zoneName = image.ClientData.ZoneName.Replace("__", " ");

            // inserting image path
            string imageSrc = thumbTempFileExpanded;

            // adding main parameters
            html = FormHtml(html, zoneName, imageSrc, blockOfRedParameters, blockOfYellowParameters, blockOfCyanParameters, imageName, isReproduce, groupExpanded, withImage, image.ClientData.ScoreOne, image.ClientData.ScoreTwo, image.ImageLocation);
            log.Info("Building html done");
            #endregion


            return html;
        }

        /// <summary>
        /// Returns true when the file name without its extension ends in 's' or 'S', so
        /// "zone12s.jpg" gives true and "zone12.jpg" gives false. An empty name would index -1 and
        /// throw IndexOutOfRangeException.
        /// </summary>
        private bool IsSummaryImage(string imageLocation)
        {
            var fileNameOnly = Path.GetFileNameWithoutExtension(imageLocation);

            if (fileNameOnly.ToUpper()[fileNameOnly.Length - 1] == 'S')
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps one row per dictionary entry in a col-xs-12 div, in the dictionary's enumeration
        /// order. Values are rounded with Math.Round's default to-even rule, so 2.5 prints as 2 and
        /// 3.5 as 4. Keys have "__" turned into spaces and are HTML-encoded. An empty dictionary
        /// yields just the empty wrapper div.
        /// </summary>
        private string FormBlockOfParameters(string colorClass, Dictionary<string, double> parameters, bool isRedColor)
        {
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("<div class=\"col-xs-12\">");
            foreach (KeyValuePair<string, double> parametr in parameters)
            {
                if (isRedColor)
                {
                    stringBuilder.AppendFormat("<div class=\"col-xs-1 {0}\">H</div><div class=\"col-xs-2\">{1}</div><div class=\"col-xs-9 {0}\">{2}</div><br>", colorClass, (int)Math.Round(parametr.Value), HttpUtility.HtmlEncode(parametr.Key.Replace("__", " ")));
                }
                else
                {
                    stringBuilder.AppendFormat("<div class=\"col-xs-1 {0}\">S</div><div class=\"col-xs-2\">{1}</div><div class=\"col-xs-9 {0}\">{2}</div><br>", colorClass, (int)Math.Round(parametr.Value), HttpUtility.HtmlEncode(parametr.Key.Replace("__", " ")));
                }
            }
            stringBuilder.Append("</div>");
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Substitutes every placeholder in the template; an empty or null template returns an
        /// empty string.
        /// </summary>
        private string FormHtml(string template, string zoneName, string imageSrc, string blockRedParameters,
            string blockYellowParameters, string blockCyanParameters, string imageName, bool isReproduce, bool isGroup, bool withImage,
            int scoreOne, int scoreTwo, string imageLocation)
        {
            if (string.IsNullOrEmpty(template)) return "";

            if (isReproduce)
            {
                template = template.Replace("[$img_class]", "'refresh'");
            }
            else
            {
                template = template.Replace("[$img_class]", "'new'");
            }

            if (string.IsNullOrEmpty(zoneName))
            {
                zoneName = "-";
            }

            if (withImage)
            {
                template = template.Replace("[$hide]", "").Replace("[$!hide]", "hide").Replace("[$col-xs]", "col-xs-4").Replace("[$without_image]", "");
            }
            else
            {
                // Without an image, the template's commented-out "//padding-left" rule is switched
                // on by stripping its slashes.
                template = template.Replace("[$hide]", "hide").Replace("[$!hide]", "").Replace("[$col-xs]", "col-xs-12").Replace("[$without_image]", "without_image")
                    //overriding gradient background for images without image
                    .Replace("//padding-left", "padding-left");
            }

            // The background class is chosen from the last letter of the stored file name:
            // img-summary when it ends in S, img-non-summary otherwise.
            if (IsSummaryImage(imageLocation))
            {
                template = template.Replace("[$popup_bckgr]", "img-summary");
            }
            else
            {
                template = template.Replace("[$popup_bckgr]", "img-non-summary");
            }


            // Maps scores onto bar percentages, with 70 as empty and 100 as full. A score of 85
            // gives 100*15/30 = 50, and 80 gives 1000/30.0 = 33.3, rounded to 33. Scores below 70
            // or above 100 give values outside 0 to 100 and are not clamped.
            double barValueTopRounded = Math.Round((100 * (scoreOne - 70)) / 30.0);
            double barValueBottomRounded = Math.Round((100 * (scoreTwo - 70)) / 30.0);

            // The zone name, image name and image path are HTML-encoded here. The three parameter
            // blocks are inserted raw because FormBlockOfParameters already encoded their text.
            string filledTemplate = template.Replace("[$zone_name]", HttpUtility.HtmlEncode(zoneName))
                                            .Replace("[$img_src]", HttpUtility.HtmlAttributeEncode(imageSrc))
                                            .Replace("[$block_red_color]", blockRedParameters)
                                            .Replace("[$block_yellow_color]", blockYellowParameters)
                                            .Replace("[$block_cyan_color]", blockCyanParameters)
                                            .Replace("[$image_name]", HttpUtility.HtmlEncode(imageName))
                                            .Replace("[$bar1_value]", scoreOne.ToString())
                                            .Replace("[$bar1_filling]", barValueTopRounded.ToString())
                                            .Replace("[$bar2_value]", scoreTwo.ToString())
                                            .Replace("[$bar2_filling]", barValueBottomRounded.ToString());

            // Group mode hides the CI block wrapper; otherwise the placeholder is removed.
            filledTemplate = filledTemplate.Replace("[$CI-block-wrap]", isGroup ? "hide" : "");
            return filledTemplate;
        }
        #endregion Methods
    }
}
