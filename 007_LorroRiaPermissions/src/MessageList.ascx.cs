/*
 * Groups four MessageBlock controls, one each for errors, info, warnings and success. It exposes
 * each block's list so pages can add text by category. Every getter ensures the child controls
 * exist before reading from a block.
 */
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace LorroRiaPermissions
{
    public partial class MessageList : System.Web.UI.UserControl
    {
        public List<string> Errors{
            get{
                EnsureChildControls();
                return msbError.Messages;
            }
        }

        public List<string> Info{
            get{
                EnsureChildControls();
                return msbInfo.Messages;
            }
        }

        public List<string> Warnings{
            get{
                EnsureChildControls();
                return msbWarning.Messages;
            }
        }

        public List<string> Success{
            get{
                EnsureChildControls();
                return msbSuccess.Messages;
            }
        }
    }
}
