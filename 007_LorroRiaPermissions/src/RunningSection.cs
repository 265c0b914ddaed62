/*
 * Holds the settings a running section carries: two flags that start false, plus a PageNumbers
 * object and a text object that start null; FooterSection extends it with an image.
 */
using System.Web;

namespace LorroRiaPermissions
{
    public class RunningSection
    {
        bool _firstPageOnly;
        PageNumbers _pageNumbers;
        RunningSectionText _text;
        bool _useSeparator;

        public bool FirstPageOnly { get => _firstPageOnly; set => _firstPageOnly = value; }
        /// <summary>
        /// PageNumbers stays null until assigned, so reading Position through it on a fresh
        /// instance throws NullReferenceException.
        /// </summary>
        public PageNumbers PageNumbers { get => _pageNumbers; set => _pageNumbers = value; }
        public RunningSectionText Text { get => _text; set => _text = value; }
        public bool UseSeparator { get => _useSeparator; set => _useSeparator = value; }
    }
}
