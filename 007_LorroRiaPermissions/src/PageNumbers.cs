/*
 * Pairs a horizontal position with a page number format, each stored in a private field and
 * exposed through an unchecked get/set property.
 */
using System.Web;

namespace LorroRiaPermissions
{
    public class PageNumbers
    {
        HorizontalPosition _position;
        PageNumberFormat _pageNumberFormat;

        public HorizontalPosition Position { get => _position; set => _position = value; }
        public PageNumberFormat PageNumberFormat { get => _pageNumberFormat; set => _pageNumberFormat = value; }
    }
}
