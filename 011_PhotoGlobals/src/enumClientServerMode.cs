/*
 * Declares the client/server operating modes, with Local as zero.
 */
namespace PhotoGlobals
{
    public enum enumClientServerMode
    {
        Local = 0,
        SimpleCS=1,
        AdvancedCS=2
    }
}
