/*
 * Holds the data for a PDF report request and turns it into a model for rendering. PDFRequestDTO
 * carries the caller's images, custom ids, settings and header and footer sections. ReportModel
 * copies those together with image records and a title-block image passed in separately. It keeps
 * the title-block pair only when the settings name a title-block image, then picks two stylesheet
 * file names from the chosen template. The remaining classes are plain mutable holders, except
 * GoogleFont, which also builds a stylesheet link tag for its font family.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class RunningSectionText
    {
        private string _text;
        private HorizontalPosition _position;

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }
        public HorizontalPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }
    }

    /// <summary>
    /// Carries the same id and path as ImageDTO plus a horizontal position, so it can stand for a
    /// placed image rather than a bare reference.
    /// </summary>
    public class RunningSectionImage
    {
        private int _id;
        private string _path;
        private HorizontalPosition _position;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
        public HorizontalPosition Position
        {
            get { return _position; }
            set { _position = value; }
        }
    }

    public class ImageDTO
    {
        private int _id;
        private string _path;

        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }
    }
    /// <summary>
    /// Incoming request payload with no validation of its own. ImagesIds holds full ImageDTO
    /// entries with id and path, not bare integers, while CustomIds is a plain integer array.
    /// Header and footer use different section types.
    /// </summary>
    public class PDFRequestDTO
    {
        private ImageInfoSpec _imageInfoSpecification;
        private ImageDTO[] _imagesIds;
        private int[] _customIds;
        private Settings _settings;
        private RunningSection _header;
        private FooterSection _footer;

        public ImageInfoSpec ImageInfoSpecification
        {
            get { return _imageInfoSpecification; }
            set { _imageInfoSpecification = value; }
        }

        public ImageDTO[] ImagesIds
        {
            get { return _imagesIds; }
            set { _imagesIds = value; }
        }

        public int[] CustomIds
        {
            get { return _customIds; }
            set { _customIds = value; }
        }

        public Settings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }

        public RunningSection Header
        {
            get { return _header; }
            set { _header = value; }
        }

        public FooterSection Footer
        {
            get { return _footer; }
            set { _footer = value; }
        }
    }

    /// <summary>
    /// All setters are private, so values are fixed by the constructor and callers can only read
    /// them.
    /// </summary>
    public class ReportModel{
        private ImageInfoSpec _imageInfoSpecification;
        private Settings _settings;
        private List<ImageDTO> _imageList;
        private List<ImageDBG> _images;
        private int[] _customIds;
        private string _reportImagesDomain;
        private ImageDTO _titleBlockImgDto;
        private ImageDBG _titleBlockInfoImage;
        private string _imageBlocks;
        private string _textFields;

        public ImageInfoSpec ImageInfoSpecification
        {
            get { return _imageInfoSpecification; }
            private set { _imageInfoSpecification = value; }
        }

        public Settings Settings
        {
            get { return _settings; }
            private set { _settings = value; }
        }

        public List<ImageDTO> ImageList
        {
            get { return _imageList; }
            private set { _imageList = value; }
        }

        public List<ImageDBG> Images
        {
            get { return _images; }
            private set { _images = value; }
        }

        public int[] CustomIds
        {
            get { return _customIds; }
            private set { _customIds = value; }
        }

        public string ReportImagesDomain
        {
            get { return _reportImagesDomain; }
            private set { _reportImagesDomain = value; }
        }

        public ImageDTO TitleBlockImgDto
        {
            get { return _titleBlockImgDto; }
            private set { _titleBlockImgDto = value; }
        }

        public ImageDBG TitleBlockInfoImage
        {
            get { return _titleBlockInfoImage; }
            private set { _titleBlockInfoImage = value; }
        }

        public string ImageBlocks
        {
            get { return _imageBlocks; }
            private set { _imageBlocks = value; }
        }

        public string TextFields
        {
            get { return _textFields; }
            private set { _textFields = value; }
        }

        /// <summary>
        /// dto, dto.ImagesIds and dto.Settings must be non-null, because each is dereferenced here
        /// or in ChooseCSSFiles. ToList builds a new list, so resizing ImageList does not touch the
        /// request's array, though the ImageDTO objects themselves are shared.
        /// </summary>
        public ReportModel(PDFRequestDTO dto, List<ImageDBG> images, ImageDBG titleBlockImage, string reportDomain)
        {
            ImageInfoSpecification = dto.ImageInfoSpecification;
            Images = images;
            ImageList = dto.ImagesIds.ToList();
            CustomIds = dto.CustomIds;
            TitleBlockInfoImage = titleBlockImage;

            // The title-block pair survives only when the settings carry a title-block image.
            // Otherwise the titleBlockImage argument is dropped too, so TitleBlockImgDto and
            // TitleBlockInfoImage are either both set or both null.
            if (dto.Settings.TitleBlock != null && dto.Settings.TitleBlock.Image != null && dto.ImagesIds != null)
            {
                TitleBlockImgDto = dto.Settings.TitleBlock.Image;
            }
            else
            {
                TitleBlockImgDto = null;
                TitleBlockInfoImage = null;
            }
            
            ReportImagesDomain = reportDomain;  
            // Settings has to be assigned before ChooseCSSFiles runs, since that method switches
            // on Settings.Template and would fail on a null Settings.
            Settings = dto.Settings;
            ChooseCSSFiles();
        }

        /// <summary>
        /// Leaves every property null, because the private setters are only reached through the
        /// other constructor.
        /// </summary>
        public ReportModel() {
        }

        /// <summary>
        /// Maps the template to an image-block stylesheet and a text-field stylesheet. For example,
        /// template4 gives block4.css with textfields_2.css. The block file number follows the
        /// template number, while text fields use set 1 for templates 1-3, 8 and 9, set 2 for 4-7
        /// and 10, and set 3 for 11 and 12.
        /// </summary>
        private void ChooseCSSFiles()
        {
            switch (Settings.Template)
            {
                case Template.template1: ImageBlocks = "block1.css"; TextFields = "textfields_1.css"; break;
                case Template.template2: ImageBlocks = "block2.css"; TextFields = "textfields_1.css"; break;
                case Template.template3: ImageBlocks = "block3.css"; TextFields = "textfields_1.css"; break;
                case Template.template4: ImageBlocks = "block4.css"; TextFields = "textfields_2.css"; break;
                case Template.template5: ImageBlocks = "block5.css"; TextFields = "textfields_2.css"; break;
                case Template.template6: ImageBlocks = "block6.css"; TextFields = "textfields_2.css"; break;
                case Template.template7: ImageBlocks = "block7.css"; TextFields = "textfields_2.css"; break;
                case Template.template8: ImageBlocks = "block8.css"; TextFields = "textfields_1.css"; break;
                case Template.template9: ImageBlocks = "block9.css"; TextFields = "textfields_1.css"; break;
                case Template.template10: ImageBlocks = "block10.css"; TextFields = "textfields_2.css"; break;
                case Template.template11: ImageBlocks = "block11.css"; TextFields = "textfields_3.css"; break;
                case Template.template12: ImageBlocks = "block12.css"; TextFields = "textfields_3.css"; break;
                // Any template value not listed falls back to the same pair as template1, so both
                // names are always set.
                default: ImageBlocks = "block1.css"; TextFields = "textfields_1.css"; break;
            }
        }

    }

    /// <summary>
    /// Only FontFamily is used when building the link; GenericFamily is stored for callers.
    /// </summary>
    public class GoogleFont
    {

        private string _fontFamily;
        private string _genericFamily;

        public string FontFamily
        {
            get { return _fontFamily; }
            set { _fontFamily = value; }
        }

        public string GenericFamily
        {
            get { return _genericFamily; }
            set { _genericFamily = value; }
        }

        /// <summary>
        /// Spaces become plus signs for the query string, so "Open Sans" yields family=Open+Sans in
        /// the Google Fonts stylesheet link. FontFamily must not be null, because Replace is called
        /// on it.
        /// </summary>
        public string GetImportLinkTag()
        {
            return string.Format(@"<link href='https://fonts.googleapis.com/css?family={0}' rel='stylesheet' type='text/css'>", FontFamily.Replace(' ', '+'));
        }

    }


}
