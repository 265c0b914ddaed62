/*
 * Builds large and small thumbnail byte arrays for a picture, document, video or audio file, and
 * can store them through the data access layer. AddThumbToDB first turns non-raster inputs into a
 * temporary image file or a stock icon path. It then loads the result into the shared
 * PolyImageBox, fits it within 384x288 and saves it, and resizes the same loaded image within
 * 95x75 and saves again. GetThumbImage calls it without a database write and wraps the small bytes
 * in an Image. AddOptionalThumbWatermark overlays a per-type icon chosen by extension.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

using PhotoGlobals;

using PhotoHelpers;
using PolyImageProNet;
using PhotoDataAccess;
using PhotoGlobalsComplex;

namespace PhotoMidTier
{
	public class Thumbs
	{
		//----------------------------------------------------------------------------
		DataAccess m_dataAccess = new DataAccess();
		ConfigSettings_ServerSideShared m_configSettings = ConfigSettings_ServerSideShared.Instance();
		/// <summary>
		/// Created on the first .xcf input and reused for later ones on this instance.
		/// </summary>
		ExternalImageConvert m_gimpXcf = null;
		/// <summary>
		/// -1 means the quality has not yet been read from config; it is read once per instance and
		/// then cached.
		/// </summary>
		short m_jpegQuality = -1; 
		//----------------------------------------------------------------------------


		//********************************************************************
		public Thumbs()
		{
		}


		//********************************************************************
		public void AddThumbToDB(ref PhotoInfo photoInfo, PolyImageBox polyImage
					, String strImgLoc
					, bool bLeaveThumbInPhotoInfo
					, bool bWriteToDB
					, bool bUseThumbsIfExist) //adds the thumb to the database
		{
			PhotoGlobals.DBGLogging.Log("in Thumbs.AddThumbToDB for file" + photoInfo.strFullPath);
			// Upper bounds in pixels; they shrink to the loaded image's size when that is smaller,
			// so images are never enlarged.
			int SMALL_THUMB_WIDTH = 95;
			int SMALL_THUMB_HEIGHT = 75;
			int THUMB_WIDTH = 384;
			int THUMB_HEIGHT = 288;
			// Holds the converted image for PDF, video, converter and audio inputs; stays empty
			// for every other type.
			String strTempFilePath = string.Empty;
			
			// Any failure is only logged, so photoInfo can be left with the large thumb set but
			// the small one not yet written.
			try{
				//if were reusing the thumbs
				//  and the thumb is alreayd in the photoInfo
				//  we dont want to create a new one, we just want to use the existing one
				if(!bUseThumbsIfExist || photoInfo.abytesLargeThumb == null){
					
					//-------------------------------
					if (m_jpegQuality == -1) 
						m_jpegQuality = (short)m_configSettings.GetIntColumn
								(ConfigSettings_ServerSideShared.SETTINGS_ACFG_THUMBS_QUALITY
								, ConfigSettings_ServerSideShared.DEF_ACFG_THUMBS_QUALITY); 
					//-------------------------------
					String strExt = FileUtilities.GetExtension(strImgLoc).ToLower();
					
					// The converted output replaces strImgLoc while strExt stays ".xcf", so the
					// later direct load in the final else branch reads the converted file.
					if(strExt == ".xcf"){
						
						if(null == m_gimpXcf) m_gimpXcf = new ExternalImageConvert();
						
						strImgLoc = m_gimpXcf.Convert(strImgLoc, THUMB_WIDTH, THUMB_HEIGHT, "");
					}
					else if (FileUtilities.IsPDFFile(strImgLoc)){
						
						// Renders page 1 to a PNG in a shared temp folder, with the width reduced
						// to 384 - 75 = 309.
						String strTempPdfPath = FileUtilities.EnsureBackslash(FileUtilities.GetTempPath("PDFThumbs" + "\\")); ;
						if(false == FileUtilities.FolderExists(strTempPdfPath)){ FileUtilities.CreateFolder(strTempPdfPath, false);	}
						strTempFilePath = strTempPdfPath
											+ FileUtilities.ReplaceExtension(FileUtilities.StripPath(strImgLoc), ".png");
                        GhostscriptSharp.GhostscriptWrapper.GeneratePageThumb(strImgLoc, strTempFilePath, 1, THUMB_WIDTH - 75, THUMB_HEIGHT, 0, 0);
					}
					else if(FileUtilities.IsGhostConvToViewFile(strImgLoc)){
						
						// A fresh converter is built here for each call, unlike the cached .xcf
						// one.
						PhotoHelpers.ExternalImageConvert extImgTool = new PhotoHelpers.ExternalImageConvert();
						strTempFilePath = extImgTool.Convert(strImgLoc, THUMB_WIDTH, THUMB_HEIGHT, "");
					}
					else if(FileUtilities.IsVideoFile(strImgLoc)){
						
						// The shell thumbnail is saved as a JPG in the same temp folder the PDF
						// branch uses.
						ShellThumbnail thumbnail = new ShellThumbnail();
						thumbnail.DesiredSize = new Size(THUMB_WIDTH, THUMB_HEIGHT);
														
						Bitmap thumb = null;
						try{
							thumb = thumbnail.GetThumbnail(strImgLoc);							
							String strTempPdfPath = FileUtilities.EnsureBackslash(FileUtilities.GetTempPath("PDFThumbs" + "\\")); ;
							if(false == FileUtilities.FolderExists(strTempPdfPath)){ FileUtilities.CreateFolder(strTempPdfPath, false);	}
							strTempFilePath = strTempPdfPath
													+ FileUtilities.ReplaceExtension(FileUtilities.StripPath(strImgLoc), ".jpg");
							thumb.Save(strTempFilePath);
						}
						catch{
							// With no stored thumb, the video reel icon stands in; otherwise the
							// rethrow reaches the outer catch, which skips the database write.
							if(false == m_dataAccess.ThumbExistsInDB(strImgLoc))
								strTempFilePath = IniSettings.InstallFolder + "\\Misc Imgs\\VideoReel_256x256.png";
							else throw;	// keep the thumb the database holds
						}
					}
					else if (FileUtilities.IsAudioFile(strImgLoc)){
						
						// Only used if loading the audio file itself as an image fails.
						strTempFilePath = IniSettings.InstallFolder + "\\Misc Imgs\\SpeakerMusic2.png";
					}
					//-------------------------------
					
					
					polyImage.PIP.autoRotate = PhotoDataAccess.Utils.AnAutoRotateImage(strImgLoc);
					//Here's where we figure out the image # within a photo's neighborhood.
					short nPhotoNum
						= PhotoHelpers.FileUtilities.GetImgPageNum(strImgLoc);
					// Checked after the conversions, so a missing source is swapped for the
					// missing-image icon only on the direct load paths.
					if(false == PhotoHelpers.FileUtilities.FileExists(strImgLoc))
						strImgLoc = PhotoHelpers.SettingsNonPersistent.IconPath_MissingImage_Half;
					bool bLoaded = true;
					// Photo CD files hold several images, so the page number picks one.
					if (strExt == PhotoGlobals.Globals.HG_KODAK_PHOTO_CD_EXTENSION)
						polyImage.PIP.load(strImgLoc, nPhotoNum);
					else if (FileUtilities.IsPDFFile(strExt) || FileUtilities.IsVideoFile(strExt) || FileUtilities.IsGhostConvToViewFile(strExt))
						polyImage.PIP.loadThumbnail(strTempFilePath, THUMB_WIDTH, THUMB_HEIGHT, ResampleType.DOWN_AVERAGE);
					else{
						
						// The load result is only acted on for audio files.
						bLoaded = polyImage.PIP.loadThumbnail(strImgLoc, THUMB_WIDTH, THUMB_HEIGHT, ResampleType.DOWN_AVERAGE);
						if(false == bLoaded && FileUtilities.IsAudioFile(strExt))
							polyImage.PIP.loadThumbnail(strTempFilePath, THUMB_WIDTH, THUMB_HEIGHT, ResampleType.DOWN_AVERAGE);
					}
						
						
					polyImage.PIP.setJPEGParams(m_jpegQuality, 0.1, false, false);
					polyImage.showTransparency = false;
					
					ImageInfo imgIfo;
					imgIfo = new ImageInfo();
					// Example: a 1000x150 load leaves width 384 but height becomes 150, so the
					// sizes differ and opResize(384, 150) runs; a 200x150 load sets both bounds to
					// 200x150 and skips the resize.
					polyImage.PIP.getImageInfo(out imgIfo);
					if (imgIfo.height != 0 && imgIfo.height < THUMB_HEIGHT)
						THUMB_HEIGHT = (int)imgIfo.height;
					if (imgIfo.width != 0 && imgIfo.width < THUMB_WIDTH)
						THUMB_WIDTH = (int)imgIfo.width;
					if (imgIfo.height != THUMB_HEIGHT || imgIfo.width != THUMB_WIDTH)
						polyImage.PIP.opResize(THUMB_WIDTH, THUMB_HEIGHT, ResampleType.DOWN_AVERAGE, true);

					// Output is JPEG unless the loaded image reports BMP.
					FormatType imgFmt = FormatType.JPEG;
					if (imgIfo.format == FormatType.BMP)
					{
                        imgFmt = FormatType.BMP;
					}
					polyImage.PIP.saveToMemory(imgFmt, out photoInfo.abytesLargeThumb);
					// Compared against the original loaded size, not the resized one; an 80x60
					// source keeps 80x60 for the small thumb.
					if (imgIfo.height != 0 && imgIfo.height < SMALL_THUMB_HEIGHT)
						SMALL_THUMB_HEIGHT = (int)imgIfo.height;
					if (imgIfo.height != 0 && imgIfo.width < SMALL_THUMB_WIDTH)
						SMALL_THUMB_WIDTH = (int)imgIfo.width;
					if (imgIfo.height != SMALL_THUMB_HEIGHT || imgIfo.width != SMALL_THUMB_WIDTH)
						polyImage.PIP.opResize(SMALL_THUMB_WIDTH, SMALL_THUMB_HEIGHT, ResampleType.DOWN_AVERAGE, true);
					// The small thumb is cut from the already resized pixels.
					polyImage.PIP.saveToMemory(imgFmt, out photoInfo.abytesSmallThumb);
				}

				//-----------------------------------------
				// Add To DB
				if(bWriteToDB){
					
					// When the caller does not ask to keep the bytes, they are released only after
					// the record is added.
					m_dataAccess.AddThumbRecord(ref photoInfo);
					
					if(false == bLeaveThumbInPhotoInfo){
						photoInfo.abytesLargeThumb = null;
						photoInfo.abytesSmallThumb = null;
					}
				}
			}catch(Exception e){
				PhotoGlobals.DBGLogging.Log("Thumbs.AddThumbToDB() for file "
												+ strImgLoc
												+ " caused an exception: "
												+ e.Message);
			}
			PhotoGlobals.DBGLogging.Log("Leave Thumbs.AddThumbToDB for file" + photoInfo.strFullPath);
			//-----------------------------------------
		}
		//*************************************************************
		void WriteThumbFileToByteArray(String strFilePath, ref byte[] abytesDest)
		{
			// Reads the whole file into a new array sized to the file length in one Read call.
			FileStream thumbStream = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
			abytesDest = new byte[thumbStream.Length];
			thumbStream.Read(abytesDest, 0, (int)thumbStream.Length);
			thumbStream.Close();
		}
		//***********************************************************************************************

		//***********************************************************************************************
		public void RetrieveThumbFromDB(ref PhotoHelpers.PhotoInfo photoInfo, bool bSmall)
		{
			// Delegates to the data access layer; bSmall picks which thumb is fetched.
			m_dataAccess.RetrieveThumbFromDB(ref photoInfo,bSmall);
		}

		//***********************************************************************************************
		public byte[] AddOptionalThumbWatermark(byte[] baImage, string strExt, bool bSmall)
		{
			// When the extension does not call for watermarks, the input array is returned
			// unchanged.
			if (FileUtilities.DisplayThumbWatermarks(strExt))
			{
				FileType fileType = FileUtilities.GetFileType(strExt);
				String strWatermarkPath = String.Empty;
				strWatermarkPath = GetThumbWatermarkFilePath(fileType, bSmall);

				return Watermarks.AddThumbWatermark(baImage, strWatermarkPath);
			}
			else
			{
				return baImage;
			}
		}

		//***********************************************************************************************
		private static string GetThumbWatermarkFilePath(FileType fileType, bool bSmall)
		{
			String strWatermarkPath = String.Empty;

			// Only the GHOSTSCRIPT path contains "-Small", so the later swap changes nothing for
			// the other types; unknown types yield an empty path.
			switch (fileType)
			{
				case FileType.PHOTO:
					strWatermarkPath = IniSettings.InstallFolder + "\\\\Buttons\\CameraIcon.png";
					break;

				case FileType.VIDEO: 
					strWatermarkPath = IniSettings.InstallFolder + "\\Buttons\\VideoIcon.png";
					break;

				case FileType.AUDIO: 
					strWatermarkPath = IniSettings.InstallFolder + "\\Buttons\\AudioIcon.png";
					break;

				case FileType.GHOSTSCRIPT: 
					strWatermarkPath = IniSettings.InstallFolder + "\\Buttons\\Watermark-Thumb-PDF-Small.png";
					break;

				default:
					strWatermarkPath = String.Empty;
					break;
			}

			// For large thumbs the "-Small" file name becomes its "-Large" counterpart.
			if(false == bSmall)
				strWatermarkPath = strWatermarkPath.Replace("-Small", "-Large");

			return strWatermarkPath;
		}

		//***********************************************************************************************
		public Image GetThumbImage(ref PhotoHelpers.PhotoInfo photoInfo,
								ref PolyImageProNet.PolyImageBox polyImage, string strImgLoc)
		{
			// Reuse is off, so the thumbs are always regenerated; nothing is written to the
			// database and the bytes are kept for the return below.
			this.AddThumbToDB(ref photoInfo, polyImage, strImgLoc, true,false,false);

			// The stream is left open, which Image.FromStream needs for the image's lifetime.
			if(null != photoInfo.abytesSmallThumb)
				return Image.FromStream(new MemoryStream(photoInfo.abytesSmallThumb));
			

			// else -- pdf thumb is probably invalid -- we'd better to default to the icon
			
			return null; 
		}
	}
}
