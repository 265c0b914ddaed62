using System;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using PhotoGlobals;

namespace PhotoMidTier
{
	/// <summary>
	/// Summary description for HttpFileUploader.
	/// </summary>
	public class HttpFileUploader
	{
		/// <summary>
		/// The request body is: each postData field, then the file part's header, then the file
		/// bytes, then a closing boundary line.
		/// </summary>
		public static WebResponse Post(string url, string formName, string uploadFile, string contentType, NameValueCollection postData)
		{
			if (string.IsNullOrEmpty(formName))
			{
				formName = "fileForm";
			}

			if (string.IsNullOrEmpty(contentType))
			{
				contentType = "application/octet-stream";
			}

			// Convert the file and postData to byte arrays
			string boundaryText = "----------" + DateTime.Now.Ticks.ToString("x");
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(new Uri(url));
			request.ContentType = "multipart/form-data; boundary=" + boundaryText;
			request.CookieContainer = new CookieContainer();
			request.Method = "POST";


			// Prepare the file header
			StringBuilder sbHeader = new StringBuilder();

			// First add the post fields
			if (postData != null)
			{
				foreach (string key in postData.Keys)
				{
					sbHeader.Append("--");
					sbHeader.Append(boundaryText);
					sbHeader.Append("\r\n");
					sbHeader.Append("Content-Disposition: form-data; name=\"");
					sbHeader.Append(key);
					sbHeader.Append("\"\r\n\r\n");
					sbHeader.Append(postData.Get(key));
					sbHeader.Append("\r\n");
				}
			}

			sbHeader.Append("--");
			sbHeader.Append(boundaryText);
			sbHeader.Append("\r\n");
			sbHeader.Append("Content-Disposition: form-data; name=\"");
			sbHeader.Append(formName);
			sbHeader.Append("\"; filename=\"");
			sbHeader.Append(Path.GetFileName(uploadFile));
			sbHeader.Append("\"").Append("\r\n");
			sbHeader.Append("Content-Type: ");
			sbHeader.Append(contentType);
			sbHeader.Append("\r\n").Append("\r\n");
			string strHeader = sbHeader.ToString();

			byte[] bFileHeader = Encoding.UTF8.GetBytes(strHeader);
			byte[] bBoundary = Encoding.ASCII.GetBytes("\r\n--" + boundaryText + "--\r\n");
			FileStream fStream = new FileStream(uploadFile, FileMode.Open, FileAccess.Read);


			// Figure out the length of the file and postData we're going to upload
			long length = bFileHeader.Length + fStream.Length + bBoundary.Length;



			// Set the content length
			request.ContentLength = length;

			// Write all the data
			using (System.IO.Stream requestStream = request.GetRequestStream())
			{
				requestStream.Write(bFileHeader, 0, bFileHeader.Length);

				// Copy the file in blocks of at most 4096 bytes
				int data2Write = (int) Math.Min(4096, (long) fStream.Length); 
				byte[] byBuffer = new byte[data2Write];
				int bytesread = 0;
				while ( (bytesread = fStream.Read(byBuffer, 0, byBuffer.Length) ) != 0)
				{
					requestStream.Write(byBuffer, 0, bytesread);
				}
				requestStream.Write(bBoundary, 0, bBoundary.Length);
			}
			fStream.Close();

			WebResponse webResponse = null;
			// Get response to avoid IOException.
			webResponse = request.GetResponse();
      
			return webResponse;


		} // WebResponse Post()

	} // public class HttpFileUploader
} // namespace PhotoMidTier
