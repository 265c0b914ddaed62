/*
 * Adds a text watermark and a logo watermark to JPEG photos, and a logo watermark to thumbnails,
 * using System.Drawing. The folder, data-view and filename entry points load each .jpg or .jpeg
 * file and hand it to the Image overload of AddTxtAndImgWatermark. That overload draws onto a new
 * bitmap, overwrites the source file, and returns the new bitmap, which the callers dispose. The
 * thumbnail path always places the logo at the bottom right and skips logos that are too large.
 * CalcXPos and CalcYPos do the placement for both paths, and every call reads
 * PhotoGlobals.SettingsCurrentUser afresh.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PhotoHelpers;
using PhotoGlobals;
using PhotoDataAccess;
using PhotoGlobalsComplex;

namespace PhotoMidTier
{
    public class Watermarks
    {
        /// <summary>
        /// Loads the On icon when either the text watermark or the image watermark is enabled, and
        /// the Off icon otherwise, so the return value is the OR of the two flags. The tooltip is
        /// optional, and a null one is skipped.
        /// </summary>
        public static bool SetWatermarkIndicatorImage(System.Windows.Forms.PictureBox pb, System.Windows.Forms.ToolTip toolTip)
        {
            if (PhotoGlobals.SettingsCurrentUser.WM_INCL_TEXT || PhotoGlobals.SettingsCurrentUser.WM_INCL_IMG)
            {
                pb.Image = Image.FromFile(IniSettings.InstallFolder + "\\buttons\\Tear Drop On - Icon.png");
                if (toolTip != null) toolTip.SetToolTip(pb, "Watermarks are On");
                return true;
            }
            else
            {
                pb.Image = Image.FromFile(IniSettings.InstallFolder + "\\buttons\\Tear Drop Off - Icon.png");
                if (toolTip != null) toolTip.SetToolTip(pb, "Watermarks are Off");
                return false;
            }
        }

        public static void WatermarkAFolder(string strFolder)
        {
            DirectoryInfo di = new DirectoryInfo(strFolder);
            // GetFiles with no pattern lists only the top level of the folder, so subfolders are
            // not processed.
            FileInfo[] aryFiles = di.GetFiles();
            foreach (FileInfo file in aryFiles)
            {
                string strExt = FileUtilities.GetExtension(file.FullName).ToLower();
                if (strExt == ".jpg" || strExt == ".jpeg")
                {
                    // The returned bitmap is disposed at once because the watermarked result has
                    // already been written back over the same file.
                    using (Image imgPhoto = Image.FromFile(file.FullName))
                        Watermarks.AddTxtAndImgWatermark(imgPhoto, file.FullName).Dispose();
                }
            }
        }

        /// <summary>
        /// Rows flagged in is_a_folder are skipped, and each remaining row's img_loc path is both
        /// the source and the output file.
        /// </summary>
        public static void WatermarkDataView(DataRowView[] dataRows)
        {
            foreach (DataRowView dataRow in dataRows)
            {
                if (!Convert.ToBoolean(dataRow["is_a_folder"]))
                {
                    string strExt = FileUtilities.GetExtension(dataRow["img_loc"].ToString()).ToLower();
                    if (strExt == ".jpg" || strExt == ".jpeg")
                    {
                        using (Image imgPhoto = Image.FromFile(dataRow["img_loc"].ToString()))
                            Watermarks.AddTxtAndImgWatermark(imgPhoto, dataRow["img_loc"].ToString()).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Uses one path as both the input and the output, so the file is watermarked in place.
        /// </summary>
        public static void AddTxtAndImgWatermark(string strOutputFilename)
        {
            using (Image imgPhoto = Image.FromFile(strOutputFilename))
                Watermarks.AddTxtAndImgWatermark(imgPhoto, strOutputFilename).Dispose();
        }

        /// <summary>
        /// This one should not be used. It doesn't save the result anywhere.
        /// </summary>
        public static void AddTxtAndImgWatermark(byte[] baImage)
        {
            AddTxtAndImgWatermark(HelpersGeneral.ByteArrayToImage(baImage), "");
        }

        /// <summary>
        /// Copies the photo onto a new 24bpp bitmap with the photo's resolution and draws the text
        /// on it. It then copies that bitmap again to draw the logo, and saves the result as JPEG
        /// when a watermark is on and a filename is given. The caller owns the returned bitmap,
        /// which is a new object even when nothing is saved.
        /// </summary>
        public static Image AddTxtAndImgWatermark(Image image, string strOutputFilename)
        {
            bool boolIncludeTxtWm = PhotoGlobals.SettingsCurrentUser.WM_INCL_TEXT;
            string strTextWm = PhotoGlobals.SettingsCurrentUser.WM_TEXT;
            BoxLocation enumTextWmPos = (BoxLocation)PhotoGlobals.SettingsCurrentUser.WM_TEXT_POS;

            bool boolIncludeImgWm = PhotoGlobals.SettingsCurrentUser.WM_INCL_IMG;
            string strFilenameImgWm = PhotoGlobals.SettingsCurrentUser.WM_FILENAME;
            BoxLocation enumImgWmPos = (BoxLocation)PhotoGlobals.SettingsCurrentUser.WM_IMG_POS;

            Image phOriginal = image;
            int intPhWidth = phOriginal.Width;
            int intPhHeight = phOriginal.Height;
            Bitmap phWm = new Bitmap(intPhWidth, intPhHeight, PixelFormat.Format24bppRgb);
            phWm.SetResolution(phOriginal.HorizontalResolution,
                               phOriginal.VerticalResolution);
            Graphics grphGraphicsFromImage = Graphics.FromImage(phWm);

            // Clearing the text makes the shadow and front DrawString calls draw nothing. The size
            // loop then also stops at 16pt, because an empty string measures narrower than any
            // photo.
            if (boolIncludeTxtWm == false) { strTextWm = ""; }

            grphGraphicsFromImage.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Draw the original image onto the new image
            grphGraphicsFromImage.DrawImage(phOriginal, 
                                            new Rectangle(0, 0, intPhWidth, intPhHeight),
                                            0, 0, intPhWidth, intPhHeight,
                                            GraphicsUnit.Pixel);

            //
            // Draw Text watermark
            //
            int[] intSizes = new int[] { 16, 14, 12, 10, 8, 6, 4 };
            Font font = null;
            SizeF sizef = new SizeF();
            // Tries Arial Bold at 16, 14, 12, 10, 8, 6 and 4 points and keeps the first size that
            // is narrower than the photo. For example, with a 300px-wide photo, text measuring
            // 320px at 16pt and 280px at 14pt gets 14pt. If no size fits, the font stays at 4pt.
            // Each discarded font is disposed before the next one is made.
            for (int i = 0; i < 7; i++)
            {
                if (font != null) font.Dispose();
                font = new Font("arial", intSizes[i], FontStyle.Bold);
                sizef = grphGraphicsFromImage.MeasureString(strTextWm, font);
                // Width should ALWAYS fit.  Height could be huge, but don't worry about it.
                //   Anyone that creates a huge text watermark should not care that they
                //   can't see it.
                if (((ushort)sizef.Width) < ((ushort)intPhWidth)) { break; }
            }


            int intTxtYPos = (int)(intPhHeight * .05);
            // xTxtWmPos holds the vertical offset from CalcYPos and yTxtWmPos holds the horizontal
            // one from CalcXPos. The PointF calls below take them in that order, so the text lands
            // where the text position setting asks.
            float xTxtWmPos = CalcYPos(enumTextWmPos, intPhHeight, (int)sizef.Height);
            float yTxtWmPos = CalcXPos(enumTextWmPos, intPhWidth, (int)sizef.Width);

            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Near;

            // Alpha 153 of 255 is 60% opacity. The black copy, offset one pixel right and down, is
            // drawn first so that the white text on top of it gets a drop shadow.
            SolidBrush blackBrush = new SolidBrush(Color.FromArgb(153, 0, 0, 0));
            grphGraphicsFromImage.DrawString(strTextWm, font, blackBrush, new PointF(yTxtWmPos + 1, xTxtWmPos + 1), format);

            SolidBrush whiteBrush = new SolidBrush(Color.FromArgb(153, 255, 255, 255));
            grphGraphicsFromImage.DrawString(strTextWm, font, whiteBrush, new PointF(yTxtWmPos, xTxtWmPos), format);



            //
            // Draw IMAGE watermark
            //
            Image imgWm = null;
            // A missing logo file is replaced by the placeholder image in the install folder.
            // Image.FromFile throws if that file is also absent, and the logo is loaded even when
            // the image watermark is turned off.
            if (FileUtilities.FileExists(strFilenameImgWm) == false)
            {
                strFilenameImgWm = IniSettings.InstallFolder + @"\Misc Imgs\WatermarkFileNotFound.jpg";
            }
            else
            {
                imgWm = Image.FromFile(strFilenameImgWm);
            }

            if (imgWm == null) imgWm = Image.FromFile(strFilenameImgWm);
            int intWmWidth = imgWm.Width;
            int intWmHeight = imgWm.Height;

            // This copy already carries the text, so the logo is drawn over the photo plus the
            // text.
            Bitmap phFinal = new Bitmap(phWm);
            phFinal.SetResolution(phOriginal.HorizontalResolution,
                                  phOriginal.VerticalResolution);
            Graphics grphTemp = Graphics.FromImage(phFinal);

            ImageAttributes ia = new ImageAttributes();
            ColorMap cm = new ColorMap();
            // Opaque pure green in the logo is remapped to fully transparent, so green areas act
            // as a key colour and show the photo through.
            cm.OldColor = Color.FromArgb(255, 0, 255, 0);
            cm.NewColor = Color.FromArgb(0, 0, 0, 0);
            ColorMap[] cms = new ColorMap[] { cm };
            ia.SetRemapTable(cms, ColorAdjustType.Bitmap);

            // Only the alpha row is scaled, to 0.3, so the logo is drawn at 30% of its own opacity
            // and its colours stay unchanged.
            float[][] matrix = {new float[]{1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 0.0f, 0.0f, 0.3f, 0.0f},
                            new float[]{0.0f, 0.0f, 0.0f, 0.0f, 1.0f}};
            ColorMatrix cmx = new ColorMatrix(matrix);
            ia.SetColorMatrix(cmx, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            // For example, on an 800x600 photo with a 200x100 logo at the bottom right, x = 800 -
            // 200 - 5 = 595 and y = 600 - 5 - 100 = 495.
            int intImgWmYPos = CalcYPos(enumImgWmPos, intPhHeight, intWmHeight);
            int intImgWmXPos = CalcXPos(enumImgWmPos, intPhWidth, intWmWidth);
            // When the image watermark is off, the logo is not drawn.
            if (boolIncludeImgWm)
                grphTemp.DrawImage(imgWm,
                                   new Rectangle(intImgWmXPos, intImgWmYPos, intWmWidth, intWmHeight),
                                   0, 0, intWmWidth, intWmHeight,
                                   GraphicsUnit.Pixel, ia);
            
            phOriginal = phFinal;

            if ( (boolIncludeImgWm || boolIncludeTxtWm) && strOutputFilename != "")
            {
                // Image.FromFile keeps its source file locked until the image is disposed, so the
                // input image is disposed before the delete. After this, the caller's image must
                // not be used.
                if (FileUtilities.FileExists(strOutputFilename))
                {
                    image.Dispose();
                    File.Delete(strOutputFilename);
                }

                phOriginal.Save(strOutputFilename, ImageFormat.Jpeg);
            }

            grphGraphicsFromImage.Dispose();
            grphTemp.Dispose();
            if (imgWm != null) imgWm.Dispose();
            // phWm can be disposed because phFinal was built as a separate copy of it. phFinal is
            // not disposed, since it is the return value.
            font.Dispose(); format.Dispose(); blackBrush.Dispose(); whiteBrush.Dispose(); ia.Dispose(); phWm.Dispose();

            return phOriginal;
        }

        
        /// <summary>
        /// An empty watermark path returns the original bytes untouched. Otherwise the bytes go
        /// through the Image overload with an empty output name, so nothing is written to disk, and
        /// the result is converted back to bytes.
        /// </summary>
        public static byte[] AddThumbWatermark(byte[] baImage, string strWatermarkFilePath)
        {
            if (strWatermarkFilePath == string.Empty) return baImage;
            Image img = Watermarks.AddThumbWatermark(HelpersGeneral.ByteArrayToImage(baImage), strWatermarkFilePath, "");
            return HelpersGeneral.imageToByteArray(img);
        }

        /// <summary>
        /// Stamps a logo at half opacity in the bottom right of a thumbnail. The original image
        /// object itself is returned when the watermark path is empty or the logo is too large, so
        /// the caller cannot assume it gets a new object.
        /// </summary>
        public static Image AddThumbWatermark(Image image, string strWatermarkFilename, string strOutputFilename)
        {
            if (strWatermarkFilename == string.Empty) return image;

            BoxLocation enumImgWmPos = BoxLocation.BottomRight;

            Image phOriginal = image;
            int intPhWidth = phOriginal.Width;
            int intPhHeight = phOriginal.Height;
            Bitmap phWm = new Bitmap(intPhWidth, intPhHeight, PixelFormat.Format24bppRgb);
            phWm.SetResolution(phOriginal.HorizontalResolution,
                               phOriginal.VerticalResolution);
            Graphics grphGraphicsFromImage = Graphics.FromImage(phWm);

            // Draw the original image onto the new image
            grphGraphicsFromImage.DrawImage(phOriginal, new Rectangle(0, 0, intPhWidth, intPhHeight),
                            0, 0, intPhWidth, intPhHeight, GraphicsUnit.Pixel);
           
            Image imgWm = null;
            if (FileUtilities.FileExists(strWatermarkFilename) == false)
                strWatermarkFilename = IniSettings.InstallFolder + @"\Misc Imgs\WatermarkFileNotFound.jpg";
            else
                imgWm = Image.FromFile(strWatermarkFilename);
            if (imgWm == null) imgWm = Image.FromFile(strWatermarkFilename);
            int intWmWidth = imgWm.Width;
            int intWmHeight = imgWm.Height;
            // The logo must fit into the thumbnail 2.5 times in each dimension. For example, on a
            // 160x120 thumbnail a 50x40 logo passes (125 ≤ 160 and 100 ≤ 120), but a 50x50 logo
            // fails because 125 > 120.
            if (intWmHeight*2.5 > intPhHeight || intWmWidth*2.5 > intPhWidth)
            {
                // Watermark is too big for this thumbnail.
                grphGraphicsFromImage.Dispose(); phWm.Dispose(); imgWm.Dispose();
                return image;    // keep the one without the watermark.
            }
            Bitmap phFinal = new Bitmap(phWm);
            phFinal.SetResolution(phOriginal.HorizontalResolution,
                                  phOriginal.VerticalResolution);
            Graphics grphTemp = Graphics.FromImage(phFinal);

            ImageAttributes ia = new ImageAttributes();
            ColorMap cm = new ColorMap();
            cm.OldColor = Color.FromArgb(255, 0, 255, 0);
            cm.NewColor = Color.FromArgb(0, 0, 0, 0);
            ColorMap[] cms = new ColorMap[] { cm };
            ia.SetRemapTable(cms, ColorAdjustType.Bitmap);

            // Same green key and colour handling as the full-size path, but the alpha is scaled by
            // 0.5 for 50% opacity.
            float[][] matrix = {new float[]{1.0f, 0.0f, 0.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 1.0f, 0.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 0.0f, 1.0f, 0.0f, 0.0f},
                            new float[]{0.0f, 0.0f, 0.0f, 0.5f, 0.0f},
                            new float[]{0.0f, 0.0f, 0.0f, 0.0f, 1.0f}};
            ColorMatrix cmx = new ColorMatrix(matrix);
            ia.SetColorMatrix(cmx, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

            int intImgWmYPos = CalcYPos(enumImgWmPos, intPhHeight, intWmHeight);
            int intImgWmXPos = CalcXPos(enumImgWmPos, intPhWidth, intWmWidth);

            grphTemp.DrawImage(imgWm,
                               new Rectangle(intImgWmXPos, intImgWmYPos, intWmWidth, intWmHeight),
                               0, 0, intWmWidth, intWmHeight,
                               GraphicsUnit.Pixel, ia);

            phOriginal = phFinal;

            // An empty output name skips the save, which is how the byte-array overload gets its
            // result in memory only. A file that already exists is released and deleted first, as
            // in the full-size path.
            if (strOutputFilename != "")
            {
                if (FileUtilities.FileExists(strOutputFilename))
                {
                    image.Dispose();
                    File.Delete(strOutputFilename);
                }
                phOriginal.Save(strOutputFilename, ImageFormat.Jpeg);
            }

            grphGraphicsFromImage.Dispose();
            grphTemp.Dispose();
            if (imgWm != null) imgWm.Dispose();
            ia.Dispose(); phWm.Dispose();

            return phOriginal;
        }

        /// <summary>
        /// Left-column positions get a 5px margin. Middle-column positions are centred with integer
        /// halves, for example 801 and 201 wide giving 400 - 100 = 300. Every other value,
        /// including the right column, gets a 5px margin from the right edge, and can go negative
        /// when the logo is wider than the photo.
        /// </summary>
        private static int CalcXPos(BoxLocation enumWmPos, int phWidth, int wmWidth)
        {
            int intXPos;
            switch (enumWmPos)
            {
                case BoxLocation.TopLeft:
                case BoxLocation.MiddleLeft:
                case BoxLocation.BottomLeft:
                    intXPos = 5;
                    break;
                case BoxLocation.TopMiddle:
                case BoxLocation.Middle:
                case BoxLocation.BottomMiddle:
                    intXPos = ((int)phWidth / 2) - ((int)wmWidth / 2);
                    break;
                default:
                    intXPos = phWidth - wmWidth - 5;
                    break;
            }
            return intXPos;
        }

        /// <summary>
        /// Works on the numeric enum value. Values below 5 get a 10px top margin, values below
        /// BottomLeft are centred vertically (600 high and 100 tall gives 300 - 50 = 250), and the
        /// rest sit 5px above the bottom edge.
        /// </summary>
        private static int CalcYPos(BoxLocation enumImgWmPos, int phHeight, int wmHeight)
        {
            int intYPosImgWm;
            if ((int)enumImgWmPos < 5) intYPosImgWm = 10;
            else if ((int)enumImgWmPos < (int)BoxLocation.BottomLeft) intYPosImgWm = ((int)phHeight / 2) - ((int)wmHeight / 2);
            else intYPosImgWm = phHeight - 5 - wmHeight;
            return intYPosImgWm;
        }

        static private PhotoDataAccess.ConfigSettings_ServerSideShared m_configSettings =
                     PhotoDataAccess.ConfigSettings_ServerSideShared.Instance();
    }
}
