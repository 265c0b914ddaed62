/*
 * Bundles a report model, an image and a string-to-string dictionary into one object for passing
 * between callers; every member is a plain get/set property with no checks, and each starts as
 * null until assigned.
 */
using System.Collections.Generic;
using System.Web;
using com.rendaria.lorroria.dao;

namespace LorroRiaPermissions
{
    public class GeneralFieldsDTO
    {
        private ReportModel _reportModel;
        private ImageDBG _image;
        /// <summary>
        /// The setter stores the caller's dictionary reference, so entries added or removed through
        /// it later are seen by every holder of this object.
        /// </summary>
        private Dictionary<string, string> _fieldsAndValues;

        public ReportModel ReportModel { get => _reportModel; set => _reportModel = value; }
        public ImageDBG Image { get => _image; set => _image = value; }
        public Dictionary<string, string> FieldsAndValues { get => _fieldsAndValues; set => _fieldsAndValues = value; }
    }
}
