/*
 * Carries the report, the image and the map from label to value that
 * FieldsBuilder.GetStandartFields builds.
 */
using System.Collections.Generic;
using com.rendaria.lorroria.dao;
namespace LorroRiaPermissions
{
    public class StandartFieldsDTO
    {
        public ReportModel ReportModel { get; set; }
        public ImageDBG Image { get; set; }
        public Dictionary<string, string> StandartFieldsDictionary { get; set; }
    }
}
