// Stand-in for the Windows service manager behind System.ServiceProcess (Mono leaves it unimplemented on Linux):
// this machine has no Windows services, so none is listed and none can be controlled.
using System;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus { Stopped = 1 }

    public class ServiceController
    {
        public ServiceController(string name) { ServiceName = name; }

        public string ServiceName { get; private set; }

        public static ServiceController[] GetServices() { return new ServiceController[0]; }

        public void Stop() { throw new InvalidOperationException("Service " + ServiceName + " was not found on this computer."); }

        public void WaitForStatus(ServiceControllerStatus status) { Stop(); }
    }
}
