using PolyImageProNet;
using PhotoGlobals;
using PhotoHelpers;

namespace PhotoMidTier
{
    /// <summary>
    /// A lazily created singleton listing the output file extensions; the first-access check is not
    /// locked, so it assumes single-threaded use.
    /// </summary>
    public class CSFileFormats
    {
        private static CSFileFormats instance;
        //After a lot of evaluation, I decided that, for all intents and purposes,
        //    png, tiff, and Nikon Raw formats are NOT required - and hide a lot of development overhead.
        private string[] straFileExts = new string[] { "NO CHANGE", "jpg", "bmp", "xxx" };
        private CSFileFormats() {}
        
        public static CSFileFormats GetInstance()
		{
		    if (instance == null) 
		    {
		        instance = new CSFileFormats();
		    }
		    return instance;
		}
        
        public string GetExt(int iIdx) 
        {
            // An index past the end gives "", and a negative index still throws.
            if (iIdx >= straFileExts.GetLength(0)) return "";
            return straFileExts[iIdx];
        }
        
        public FormatType GetPolyImageFormatType(string strExt)
        {
            if (strExt == "jpg") return FormatType.RJPEG;
            if (strExt == "bmp") return FormatType.RBMP;
            if (strExt == "png") return FormatType.RPNG; //Not sure if this is required...
            if (strExt == "tif" || strExt == "tiff") return FormatType.RTIFF; //Not sure if this is required...
            // Any extension not listed falls back to JPEG.
            return FormatType.RJPEG;
        }
        
        public int GetWritableCnt() 
        {
            return straFileExts.GetLength(0); //This way we'll always get into the VERY FIRST ELSE branch in GuiHelper.CreateImgPopUp
        }
        
        public string GetReadOnlyExt(int iIdx) 
        {
            return ""; //Not sure if this is required...
        }
        
        public string GetWritableExt(int iIdx) 
        {
            return ""; //Not sure if this is required...
        }
        
        public string GetReadOnlyFormatDesc(string strExt) 
        {
            return "Ask not for whom the bell tolls."; //Not sure if this is required...
        }
    }
}
