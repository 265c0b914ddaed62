using com.rendaria.lorroria.util;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    /// <summary>
    /// Font choices applied to every info field block in a report; the Default size value is zero.
    /// </summary>
    public class FontSettings 
    {   
        // general font family for all fields texts
        public FontFamily FontFamily {get; set;}

        // font size for all info fields blocks
        public FontSize BlockFontSize {get; set;}

        // titles for all info fields
        public FontSize BlockTitleFontSize {get; set;}

        // Font to be used with unicode texts
        public GoogleFont GoogleFont { get; set; }
    }

    ///<summary>
    /// Settings for image info blocks, that are shown above logos.
    ///</summary>
    public class TitleBlockSettings {
        // a picture above logos
        public ImageDTO Image { get; set; }
        // info fields for this picture
        public ImageInfoSpec InfoSpecification { get; set; }
        // ids of image custom metadata, that should be shown
        public int[] CustomIds { get; set; }
        // image aligned to the left, center, or right
        public HorizontalPosition ImageAlign { get; set; }
        // False by default
        public bool LineUnderLogoBlock { get; set; } 
    }

    /// <summary>
    /// Report layout settings: font, template, empty-field handling, text layout, block separators,
    /// save path and title block.
    /// </summary>
    public class Settings {
        public FontSettings Font { get; set; }
        public Template Template { get; set; }
        /// <summary>
        /// When true, empty fields are allowed in the report output.
        /// </summary>
        public bool IsAllowEmpty { get; set; }
        // false by default
        public bool TableTextLayout { get; set; }
        // false by default
        public bool UseBlockSeparator { get; set; }
        /// <summary>
        /// Path the generated report file is saved to.
        /// </summary>
        public string SaveFileByPath { get; set; }

        // title settings
        public TitleBlockSettings TitleBlock { get; set; }
    }
}
