/*
 * Left, center or right alignment, and the two page-number formats.
 */
namespace LorroRiaPermissions
{
    public enum HorizontalPosition {
        Left = 0,
        Center = 1,
        Right = 2
    }

    public enum PageNumberFormat {
        PageXofY = 0,
        Number = 1
    }
}
