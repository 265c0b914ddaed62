/*
 * Declares the wallpaper placement styles as one enum, numbered from zero.
 */
namespace PhotoGlobals
{
    public enum WallpaperSytle
    {
        Tiled = 0,
        Centered = 1,
        Stretched = 2,
        BestFit = 3
    };
}
