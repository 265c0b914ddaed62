/*
 * Declares two enums: standard conversion sizes, numbered from 1 to 7 in descending resolution,
 * and the map display type.
 */
namespace PhotoGlobals
{
    public enum ConvStdSizes
    {
        Size2048x1536 = 1,
        Size1280x1024 = 2,
        Size1024x768 = 3,
        Size800x600 = 4,
        Size640x480 = 5,
        Size400x300 = 6,
        Size200x150 = 7
    };


    public enum MapType
    {
        Map = 0,
        Satellite = 1,
        Hybrid = 2,
    }

}
