/*
 * Maps a bool to the unsigned integer 1 for true, 0 for false.
 */
namespace PolyImageProNet
{
    class BoolToUInt
    {
        public static uint convertBool(bool val)
        {
            if (val) return 1;
            return 0;
        }
    }
}
