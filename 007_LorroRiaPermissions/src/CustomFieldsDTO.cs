/*
 * Builds, for one image in a report, a map from custom metadata label to value, keeping only the
 * metadata definitions whose ids the report selects. If the image is the report's title block
 * picture, the ids come from the title block settings; otherwise they come from the report's own
 * list.
 */
using System.Linq;
using com.rendaria.lorroria.dao;


namespace LorroRiaPermissions
{
    public class CustomFieldsDTO
    {
        public ReportModel ReportModel { get; set; }
        public ImageDBG Image { get; set; }

        public System.Collections.Generic.Dictionary<string, string> FieldsAndValues { get; set; }

        public CustomFieldsDTO(ReportModel reportModel, ImageDBG image)
        {
            // When the chosen id array is null, the list is empty, so FieldsAndValues comes out
            // empty.
            var ids = (reportModel.TitleBlockImgDto != null && image.Id == reportModel.TitleBlockImgDto.Id) ?
                            (reportModel.Settings.TitleBlock.CustomIds != null ? reportModel.Settings.TitleBlock.CustomIds.ToList() : new System.Collections.Generic.List<int>()) :
                            (reportModel.CustomIds != null ? reportModel.CustomIds.ToList() : new System.Collections.Generic.List<int>());

            ReportModel = reportModel;
            Image = image;
            // Remove returns true only while an id is still in the list, so each listed id admits
            // one metadata entry. Underscores become spaces, so "Shot_Date" becomes "Shot Date".
            // ToDictionary throws if two kept entries end up with the same label.
            FieldsAndValues = (from x in image.ImageCustomMetadatas
                              select ids.Remove(x.CustomMetadataDefinition.Id) ? 
                                     new { Label = x.CustomMetadataDefinition.Label, DataValue = x.DataValue }
                                     : null
                             ).Where(x => x != null).ToDictionary(x => x.Label.ToString().Replace("_", " "), x => x.DataValue.ToString());
        }
    }
}
