using System;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using NHibernate; 

using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.util;
using com.rendaria.lorroria.service;


namespace LorroRiaPermissions
{
    public partial class MultiFileUpload : System.Web.UI.UserControl
    {
	// hidden field which will contain the folder id
        public HiddenField hdnFolderId;
	// place holder for displaying messages, errors etc
        public MessageList msgInfo;
	
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

	/// <summary>
	/// Gets the folder id.
	/// </summary>
        public int FolderId {
            get {
                // Reads 0 when the hidden field is missing or empty. Convert.ToInt32 throws on any
                // non-numeric value.
                if(hdnFolderId == null)
                    return 0;
                if(String.IsNullOrEmpty(hdnFolderId.Value))
                    return 0;
                return Convert.ToInt32(hdnFolderId.Value);
            }
        }

	/// <summary>
        /// Handles the page load event.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // ISession.Get returns null for an unknown id, and that shows the "select another
            // folder" message.
            Folder folder = NHibernateManager.FluentSession.Get<Folder>(FolderId);
            if(folder != null) {
                if(WebUserContext.IsAllowedTo(folder.Id, "folder.webUpload")) {
                    lblFolder.Text = "Add files to " + folder.FullPath;
                    btnAddFiles.Visible = true;
                    fuNewFiles.Visible = true;
                } else {
                    lblFolder.Text = "You are not allowed to add images to this folder. Please contact your administrator to add images here.";
                    btnAddFiles.Visible = false;
                    fuNewFiles.Visible = false;
                }
            } else {
                lblFolder.Text = "Can't add files here. Select another folder.";
                btnAddFiles.Visible = false;
                fuNewFiles.Visible = false;
            }
        }

        /// <summary>
        /// Handles the add files button clicked event.
        /// </summary>
        public void btnAddFiles_Click(object sender, System.EventArgs e)
        {
            int total = Request.Files.Count; // total number of files attempted to be uploaded
            int success = 0; // number of files successfully saved

	    // for each file
            Folder folder = NHibernateManager.FluentSession.Get<Folder>(FolderId);
            // Permission is checked again on the click itself and not only during Page_Load,
            // because the folder id comes from the posted hidden field.
            if (folder == null || !WebUserContext.IsAllowedTo(folder.Id, "folder.webUpload")) {
                msgInfo.Errors.Add("You are not allowed to add images to this folder. Please contact your administrator to add images here.");
                return;
            }
            for (int i = 0; i < Request.Files.Count; i++) {

                HttpPostedFile uploadedFile = Request.Files[i];

                // skip if the file is empty
                if (uploadedFile.ContentLength <= 0) {
                    // Empty entries are taken out of the total, so they count neither as added nor
                    // as failed.
                    total--;
                    continue;
                }
	       
                // Save the uploaded file to the temp path on our server
                string savePath = System.IO.Path.GetTempFileName();
                // GetTempFileName creates an empty file, and SaveAs overwrites it with the upload.
                uploadedFile.SaveAs(savePath);

                try {
                    // send the file to the service to process
                    ImageService service = new ImageService(NHibernateManager.FluentSession, FileUtils.GetPlatformFileUtils());
                    ImageDBG resultImage = service.SaveNewImageToDbg(savePath, uploadedFile.FileName, folder, WebUserContext.CurrentUser);
                    // A null result counts as a failure but adds no message of its own.
                    if (resultImage != null) {
                        success++;
                    }
                } catch (ImageException ex) {
                    msgInfo.Errors.Add(ex.Message);
                } finally {
                    // The temp file is deleted whether the save succeeds, fails, or throws.
                    System.IO.File.Delete(savePath);
                }
            }

	    // display message feedback to the user
            if(total - success > 0)
                msgInfo.Errors.Add(String.Format("Total: {0}. Added: {1}. Failed: {2}", total, success, total - success));
            else
                msgInfo.Success.Add(String.Format("Total: {0}. Added: {1}. Failed: {2}", total, success, total - success));
           
            // Shown only when at least one non-empty file was sent and every one of them was
            // added.
            if(total == success && total != 0)
                hdnSuccess.Visible = true;
        }
    }
}
