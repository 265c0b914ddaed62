/*
 * Serves thumbnail URLs for stored images and replaces those thumbnails. The two getters load an
 * ImageThumb, check that the user may preview the image through its folder or one of its virtual
 * sets, write the stored bytes to a jpg under /files/ and return its URL. When no thumb row
 * exists, they fall back to a generic icon chosen by the image's file extension. Change decodes an
 * uploaded image, lets a DBG reader build new thumbnails and dimensions from it, and saves them
 * through its own short-lived session. Failures come back as empty strings or messages, never as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;
using System.Web.UI.WebControls;
using com.rendaria.lorroria.dao;
using com.rendaria.lorroria.service;
using com.rendaria.lorroria.util;
using FluentNHibernate.Cfg.Db;
using log4net;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Linq;

namespace LorroRiaPermissions
{
[ScriptService]
[WebService( Namespace = "http://rendaria.com/" )]
[WebServiceBinding( ConformsTo = WsiProfiles.BasicProfile1_1 )]

public class Thumbnails : WebService
{

	private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	
	[System.Web.Script.Services.ScriptMethod]
	[WebMethod(EnableSession = false)]
	public string GetSmallThumbnail(string id)
	{
		string response = "";
		try
		{
			if (string.IsNullOrEmpty(id))
			{
				return response;
			}

			// The same numeric id names both the ImageThumb and its ImageDBG, as the fallback call
			// and the lookup in Change show. A non-numeric id throws here and ends in the catch,
			// returning "".
			var imgThub = NHibernateManager.FluentSession.Get<ImageThumb>(int.Parse(id));
			if (imgThub != null)
			{
				// Either permission is enough: folder.preview on the image's folder, or
				// set.images.preview on any set holding the image. A refusal returns "", just like
				// a failure.
				if (!WebUserContext.IsAllowedTo(imgThub.ImageDBG.Folder.Id, "folder.preview") && !WebUserContext.IsAllowedViaSets(imgThub.ImageDBG, "set.images.preview"))
					return "";
				// The file is rewritten on every call and named by image id. For id 42 this writes
				// /files/42.jpg and returns ApplicationPath + "files/42.jpg".
				FileUtils.ByteArrayToFile(Server.MapPath("/files/") + imgThub.ImageDBG.Id + ".jpg", imgThub.SmallThumb);
				return HttpContext.Current.Request.ApplicationPath + "files/" + imgThub.ImageDBG.Id + ".jpg";
			}
			else
				return GetDefaultThumb(int.Parse(id));
		}
		catch (Exception e)
		{    		
			log.Warn("Failed to get small thumbnail ID: " + id, e);
			return "";
		}
	}

	[WebMethod(EnableSession = false)]
	private string GetDefaultThumb(int imgId)
	{
		var img = NHibernateManager.FluentSession.Get<ImageDBG>(imgId);
		if (img != null)
		{
			// The extension is lowercased, so ".MP3" matches too. Audio, video and ".pdf" are
			// tested in that order, and anything else gets the generic image icon. A missing image
			// row yields an empty string.
			string ext = Path.GetExtension(img.FileName).ToLower().Trim();
			if (Constants.UploadAudioExtensions.Contains(ext))
			{
				return "/img/audio-thumb.png";
			}
			else if (Constants.UploadVideoExtensions.Contains(ext))
			{
				return "/img/video-thumb.png";
			}
			else if (ext.Equals(".pdf"))
			{
				return "/img/pdf-thumb.png";
			}
			else
				return "/img/image-thumb.png";
		}
		else return string.Empty;
	}

	[WebMethod(EnableSession = false)]
	[System.Web.Script.Services.ScriptMethod]
	public string GetLargeThumbnail(string id)
	{
		try
		{
			if (string.IsNullOrEmpty(id))
			{
				return "";
			}
			var imgThub = NHibernateManager.FluentSession.Get<ImageThumb>(int.Parse(id));
			if (imgThub != null)
			{
				if (!WebUserContext.IsAllowedTo(imgThub.ImageDBG.Folder.Id, "folder.preview") && !WebUserContext.IsAllowedViaSets(imgThub.ImageDBG, "set.images.preview"))
					return "";
				// The "l" prefix keeps large thumbnails apart from small ones in the same folder:
				// id 42 becomes /files/l42.jpg.
				FileUtils.ByteArrayToFile(Server.MapPath("/files/l") + imgThub.ImageDBG.Id + ".jpg", imgThub.LargeThumb);
				return HttpContext.Current.Request.ApplicationPath + "files/l" + imgThub.ImageDBG.Id + ".jpg";
			}
			else
				return GetDefaultThumb(int.Parse(id));
		}
		catch (Exception e)
		{
			log.Warn("Failed to get large thumbnail ID: " + id, e);
			return "";
		}
	}

	[System.Web.Script.Services.ScriptMethod]
	[WebMethod(EnableSession = false)]
	public string Change(string id, string type, string data)
	{
		// type is a MIME type string, and only the substring "image" is checked.
		if (!type.Contains("image"))
			return "Received file is not of any known image type.";

		ISessionFactory sessionFactory = null;
		ISession localSession = null;

		try
		{
			// A separate configuration and session factory are built for this call, independent of
			// NHibernateManager.FluentSession. Both are closed in the finally block.
			var newSession = new Configuration();
			newSession.Configure();
			sessionFactory = FluentNHibernate.Cfg.Fluently.Configure(newSession).Mappings(
				m => m.FluentMappings.AddFromAssemblyOf<User>())
												.BuildSessionFactory();
			localSession = sessionFactory.OpenSession();
			var imgq	 = localSession.QueryOver<ImageDBG>().Where(i => i.Id == int.Parse(id)).Take(1).List<ImageDBG>().ToList();
			if (imgq.Count < 1)
				return "Failed to find current image in database.";
			ImageDBG img = imgq.First();
			// Either folder.add or folder.webUpload on the image's folder permits replacing its
			// thumbnail.
			bool hasAcccess = WebUserContext.IsAllowedTo(img.Folder.Id, "folder.add") || WebUserContext.IsAllowedTo(img.Folder.Id, "folder.webUpload");
			if (!hasAcccess)
				return "You have no permission for this action in current folder.";

			var bytes = Convert.FromBase64String(data);

			// The name combines the id, a millisecond UTC timestamp and an extension derived from
			// the MIME type, so repeated uploads for one image do not collide.
			var zipPath = Path.Combine(Path.GetTempPath(), "new_thumbnail_for_id" + id + "_" + DateTime.UtcNow.ToString("yyyy-MM-dd-HH-mm-ss-fff",
                                      CultureInfo.InvariantCulture)) + "."+ MimeType.Extension(type);
			File.WriteAllBytes(zipPath, bytes);

			// The reader is picked from the temp file's path. ReadThumbs produces a new ImageThumb
			// for img.
			var reader = DBGReaderFactory.GetReader(zipPath, null);
			var prevThumb = reader.ReadThumbs(zipPath, img);
			var ext = localSession.QueryOver<ImageThumb>().Where(i => i.Id == img.Id).Take(1).List<ImageThumb>().ToList();
			// An existing thumb row is updated field by field; otherwise the freshly read one is
			// saved as new.
			if(ext.Count> 0)
			{
				var e = ext.First();
				e.LargeThumb = prevThumb.LargeThumb;
				e.SmallThumb = prevThumb.SmallThumb;
				e.LargeThumbSize = prevThumb.LargeThumbSize;
				e.SmallThumbSize = prevThumb.SmallThumbSize;
				localSession.Update(e);
			}
			else
			localSession.Save(prevThumb);
			// Dimensions are also re-read from the uploaded file and stored on the image row.
			img = reader.UpdateDimenInfo(zipPath, img);
			localSession.Update(img);
			// Closing an NHibernate session discards unflushed changes, so this flush is what
			// persists the updates.
			localSession.Flush();
			
		} catch (Exception e) {
			// The finally block still closes the session and factory after this return.
			return "Server failed with message: "+e.Message;
		} finally
		{
			if (localSession != null) localSession.Close();
			if (sessionFactory != null) sessionFactory.Dispose();
		}
		return "success";
	}
}
}
