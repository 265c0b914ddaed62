/*
 * Extends RunningSection with one extra setting, an image, kept in a plain get/set property.
 */
using System.Web;

namespace LorroRiaPermissions
{
    public class FooterSection : RunningSection
    {
        private RunningSectionImage _image;

        public RunningSectionImage Image { get => _image; set => _image = value; }
    }
}
