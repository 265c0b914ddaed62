using System.Linq;
using System.ServiceProcess;

namespace com.rendaria.lorroria.emailservice
{
    public static class EmailServiceUtil
    {
        public const string ServiceName = "LorroRiaEmailService";

        /// <summary>Whether the Windows service that processes the upload mailbox is installed.</summary>
        public static bool IsInstalled()
        {
            return ServiceController.GetServices().Any(s => s.ServiceName == ServiceName);
        }
    }
}
