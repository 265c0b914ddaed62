using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    /// <summary>
    /// General Image Info Block can have builiders for different fields.
    /// </summary>
    public class ImageBlock
    {
        /// <summary>
        /// Set once in the constructor, with the standard and custom fields below.
        /// </summary>
        public GeneralFieldsDTO GeneralFields { get; private set; }
        public CustomFieldsDTO CustomFields { get; private set; }
        public StandartFieldsDTO StandartFields { get; private set; }

        public ImageDBG Image { get; private set; }
        public ReportModel ReportModel { get; private set; }

        /// <summary>
        /// Path used in place of the image when processing output files (pdf, doc).
        /// </summary>
        public string ImageReplacementPath { get; set; }

        /// <summary>
        /// Builds all three field groups for one image when the block is created.
        /// </summary>
        public ImageBlock(ReportModel reportModel, ImageDBG image, string imagePath)
        {
            ReportModel = reportModel;
            Image = image;
			ImageReplacementPath = imagePath;

            // General and standard fields come from the builder; custom fields are gathered
            // separately by CustomFieldsDTO.
            var builder = new FieldsBuilder(reportModel, image);

            GeneralFields = builder.GetGeneralFields();
            StandartFields = builder.GetStandartFields();
            CustomFields = new CustomFieldsDTO(reportModel, image);
        }
    }
}
