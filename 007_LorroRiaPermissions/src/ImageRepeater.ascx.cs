/*
 * Each item bound to the results repeater is shaped here: a title with a file-type icon, and
 * show/hide rules for the download, preview, processing-status and change-thumbnail elements,
 * driven by folder or set permissions and the item's video processing status. Thumbnail box size
 * and CSS class live in ViewState with defaults, and the custom-metadata flag is a plain field
 * that each bound item reads. CheckWidth and CheckHeight scale an image's stored dimensions to fit
 * inside a given box while keeping its aspect ratio.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public partial class ImageRepeater : UserControl
    {
        private bool customMetadataVisible = false;

        /// <summary>
        /// Gets or sets if the Custom Metadata button should be shown.
        /// </summary>
        public bool showCustomMetadata { 
            get { 
                return customMetadataVisible;
            } 
            set { 
                customMetadataVisible = value; 
            } 
        }

        /// <summary>
        /// Handles binding the repeater.
        /// </summary>
        /// <param name="sender">System event object.</param>
        /// <param name="e">Event arguments object.</param>
        protected void rptSearchResults_ItemDataBound (object sender, RepeaterItemEventArgs e)
        {
            HtmlAnchor aDownloadAnchor   = (HtmlAnchor) e.Item.FindControl("downloadAnchor");
            HtmlGenericControl   divPreview    = (HtmlGenericControl) e.Item.FindControl ("previewAnchor");
            HtmlAnchor aCustomAnchor     = (HtmlAnchor) e.Item.FindControl("customMetadataAnchor");

            // The preview element is a generic control, so its tag is switched here to make it
            // render as an anchor.
            divPreview.TagName = "a";

            // Every bound data item must be an ImageDBG; any other type makes this cast throw.
            ImageDBG img = (ImageDBG)e.Item.DataItem;

            HtmlGenericControl contentTitle = (HtmlGenericControl) e.Item.FindControl("contentTitle");

            // Display content title
            ConfigSettings settings = NHibernateManager.FluentSession.Load<ConfigSettings>("DBG_Default_UI_User");
            contentTitle.InnerHtml = "";
            // Audio, video and PDF each follow their own setting, but the photo setting covers
            // anything that is neither audio nor video, so a PDF is also titled when PhotosTitle
            // is on.
            contentTitle.Visible = img.IsAudio && settings.AudioTitle || 
                                   img.IsVideo && settings.VideoTitle || 
                                   img.IsPdf && settings.PdfTitle || 
                                   (!img.IsAudio && !img.IsVideo && settings.PhotosTitle);

            // Video takes precedence over audio, then PDF; anything else counts as an image.
            String filetype = "Image";
            if (img.IsVideo) {
                filetype = "Video";
            } else if (img.IsAudio) {
                filetype = "Audio";
            } else if (img.IsPdf) {
                filetype = "File";
            }

            if (contentTitle.Visible) {
                // The icon path uses the lowercased type, and the fallback text is its first
                // letter, e.g. "Video" gives img/ic_video.svg and "[V]".
                contentTitle.InnerHtml = "<object type=\"image/svg+xml\" data=\"img/ic_" + filetype.ToLower() + ".svg\">[" + filetype.Substring(0, 1) + "]</object> ";
                if (img.ImageAttributes != null)  {
                    // The title is HTML-encoded and falls back to the file name when empty;
                    // without attributes only the icon is shown.
                    contentTitle.InnerHtml += HttpUtility.HtmlEncode((String.IsNullOrEmpty(img.ImageAttributes.Title)) ?
                        img.FileName : img.ImageAttributes.Title);
                }
            }

            // Show/Hide download button
            aDownloadAnchor.Visible = 
                (WebUserContext.IsAllowedTo(img.Folder.Id, "folder.download") ||
                 WebUserContext.IsAllowedViaSets(img, "set.images.download")) &&
                (String.IsNullOrEmpty(img.VideoStatus) || img.VideoStatus.Equals("done"));

            // Show/Hide preview button
            divPreview.Visible = 
                (WebUserContext.IsAllowedTo(img.Folder.Id, "folder.preview") ||
                 WebUserContext.IsAllowedViaSets(img, "set.images.preview")) &&
                (String.IsNullOrEmpty(img.VideoStatus) || img.VideoStatus.Equals("done"));

            // Show video status
            HtmlGenericControl statusSmall = (HtmlGenericControl)e.Item.FindControl("statusSmall");
            HtmlGenericControl statusBig = (HtmlGenericControl)e.Item.FindControl("statusBig");

            // An empty status counts as finished, so items that were never processed skip the
            // status display entirely.
            bool visibleStatus = !String.IsNullOrEmpty(img.VideoStatus) && !img.VideoStatus.Equals("done");
            statusSmall.Visible = visibleStatus;
            statusBig.Visible   = visibleStatus;

            bool canRetryVideo = 
                WebUserContext.IsAllowedTo(img.Folder.Id, "folder.add") ||
                WebUserContext.IsAllowedTo(img.Folder.Id, "folder.webUpload");

            if (visibleStatus)
            {

                // A status with a percent sign is shown as is, e.g. "45%" gives
                // "Processing<br>(45%)"; otherwise "error" shows "failed" and anything else
                // "(0%)".
                statusSmall.InnerHtml =
                    "Processing<br>" + (
                    img.VideoStatus.Contains("%") ?
                    "(" + img.VideoStatus + ")" : (
                        img.VideoStatus.Contains("error") ?
                        "failed" : "(0%)")
                    );

                statusBig.InnerHtml = "Processing<br>" +(
                    img.VideoStatus.Contains("%") ?
                    "(" + img.VideoStatus + ")" : (
                        img.VideoStatus.Contains("error") ? 
                        "failed" : "(0%)")
                    );

                // This checks only for "error", so a status holding both a percent sign and
                // "error" shows the percentage yet gets the failure tooltip.
                if (img.VideoStatus.Contains("error"))
                {
                    // For example three tries give "The server tried to process this video 3 times
                    // so far."; one try uses the singular.
                    string title = "The server tried to process this video " + 
                        img.VideoTries +
                        (img.VideoTries > 1 ? " times " : " time ") +
                        "so far.";

                    // The retry click is only wired for users who may add or web-upload to the
                    // item's folder, and passes the item id to a client-side function.
                    if (canRetryVideo)
                    {
                        title += " Click here to try again.";
                        statusBig.Style.Add("cursor", "pointer");
                        statusBig.Attributes.Add("onclick", "postVideoRetryRequest(" + img.Id + ");");
                    }

                    statusBig.Attributes.Add("title", title);
                }
                else
                {
                    statusBig.Attributes.Add("title", "This video will be available after the server finishes processing.");
                }
            }

            // Show the change thumb option.
            HtmlGenericControl changeThumbDiv = (HtmlGenericControl) e.Item.FindControl("changeThumbDiv");
            // The change-thumbnail option is limited to video, audio and PDF items and uses the
            // same permissions as the video retry.
            changeThumbDiv.Visible = 
                (img.IsVideo || img.IsAudio || img.IsPdf) ? canRetryVideo : false;

            // Show custom metadata
            aCustomAnchor.Visible = showCustomMetadata;

            if (aDownloadAnchor.Visible && divPreview.Visible) 
            {
                // The suffix is appended to any existing class value, so earlier classes from the
                // markup are kept.
                divPreview.Attributes.Add(
                    "class", 
                    divPreview.Attributes["class"] + " download-enabled");
            }
        }

        /// <summary>
        /// Gets or sets the width of the thumb values in pixels.
        /// </summary>
        public int BoxWidth {
            get {
                // The width defaults to 95 pixels until one is stored.
                if (ViewState["width"] == null) {
                    return 95;
                } else {
                    return (int) ViewState["width"];
                }
            }
            set {
                ViewState["width"] = value;
            }
        }

        /// <summary>
        /// Gets or sets the height of the thumb values in pixels.
        /// </summary>
        public int BoxHeight {
            get {
                // The height defaults to 75 pixels until one is stored.
                if (ViewState["height"] == null) {
                    return 75;
                } else {
                    return (int) ViewState["height"];
                }
            }
            set {
                ViewState["height"] = value;
            }
        }

        /// <summary>
        /// Gets or sets CSS class.
        /// </summary>
        public String CssClass {
            get {
                if (ViewState["cssclass"] == null) {
                    // The class defaults to "small" until one is stored.
                    return "small";
                } else {
                    return ViewState["cssclass"].ToString ();
                }
            }
            set {
                ViewState["cssclass"] = value;
            }
        }

        /// <summary>
        /// Gets the internal repeater object.
        /// </summary>
        public Repeater Repeater {
            get {
                // Child controls are ensured first so the designer field is populated before it is
                // handed out.
                this.EnsureChildControls ();
                return rptSearchResults;
            }
        }

        /// <summary>
        /// Checks width to scale it appropriately.
        /// </summary>
        /// <param name="img">Image object to verify.</param>
        /// <param name="width">Needed width.</param>
        /// <param name="height">Needed height.</param>
        /// <returns>Calculated width.</returns>
        protected String CheckWidth (ImageDBG img, int width, int height)
        {
            // Dimensions marked as -1 or left unset are treated as unknown, and the requested
            // width is returned unchanged.
            if (img != null && img.ImageInfo != null && 
                img.ImageInfo.Width.HasValue && img.ImageInfo.Height.HasValue &&
                img.ImageInfo.Width.Value != -1 && img.ImageInfo.Height.Value != -1)
            {
                // The larger of the two ratios decides, so both sides end up inside the box; e.g.
                // 800x600 into 95x75 gives max(8.42, 8.0) = 8.42 and a width of 95.
                double ratio = Math.Max (
                            Math.Abs ((double) img.ImageInfo.Width.Value / (double) width),
                            Math.Abs ((double) img.ImageInfo.Height.Value / (double) height));
                // A zero ratio comes from a zero-sized image, and falls back to the control's
                // BoxWidth rather than the requested width.
                if (ratio == 0)
                {
                    return BoxWidth.ToString();
                }

                return (Convert.ToInt32(Math.Abs(Math.Floor((double)(img.ImageInfo.Width.Value / ratio))))).ToString ();
            }
            else
            {
                return width.ToString();
            }
        }

        /// <summary>
        /// Checks height to scale it appropriately.
        /// </summary>
        /// <param name="img">Image object to verify.</param>
        /// <param name="width">Needed width.</param>
        /// <param name="height">Needed height.</param>
        /// <returns>Calculated height.</returns>
        protected String CheckHeight (ImageDBG img, int width, int height)
        {
            if (img != null && img.ImageInfo != null && img.ImageInfo.Width.HasValue && img.ImageInfo.Height.HasValue)
            {
                // Same scaling as CheckWidth; with the 800x600 into 95x75 example the height is
                // floor(600 / 8.42) = 71.
                double ratio = Math.Max (
                            Math.Abs ((double) img.ImageInfo.Width.Value / (double) width),
                            Math.Abs ((double) img.ImageInfo.Height.Value / (double) height));
                // A zero ratio falls back to the control's BoxHeight.
                if (ratio == 0)
                {
                    return BoxHeight.ToString ();
                }

                return (Convert.ToInt32(Math.Abs(Math.Floor((double) img.ImageInfo.Height.Value / ratio)))).ToString ();
            }
            else
            {
                return height.ToString ();
            }
        }
    }
}
