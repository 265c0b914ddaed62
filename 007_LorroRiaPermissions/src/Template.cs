/*
 * Twelve report template choices numbered 0 to 11. Each value is one less than the number in its
 * name.
 */
namespace LorroRiaPermissions
{
    public enum Template {
        template1 = 0,
        template2 = 1,
        template3 = 2,
        template4 = 3,
        template5 = 4,
        template6 = 5,
        template7 = 6,
        template8 = 7,
        template9 = 8,
        template10 = 9,
        template11 = 10,
        template12 = 11
    }
}
