/*
 * Declares enums for an off/on switch and for image orientation.
 */
namespace PhotoGlobals
{
    public enum OnOff
    {
        Off = 0,
        On = 1,
    }
    
    public enum Orientation
    {
        None = 0,
        Landscape = 1,
        Portrait = 2
    }
}
