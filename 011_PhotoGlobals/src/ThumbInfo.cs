/*
 * Holds one thumbnail's id, type and image location; the parameterless constructor leaves id -1,
 * type Image and an empty location.
 */
namespace PhotoGlobals
{
    public class ThumbInfo
    {
        public int m_iId = -1;
        public enumThumbType m_enumType = enumThumbType.Image;
        public string m_strImgLoc = "";

        public ThumbInfo()
        {
        }

        public ThumbInfo(int iId, enumThumbType enumType, string strImgLoc)
        {
            m_iId = iId;
            m_enumType = enumType;
            m_strImgLoc = strImgLoc;
        }
    } //-- close class
}
