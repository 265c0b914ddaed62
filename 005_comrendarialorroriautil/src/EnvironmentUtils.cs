using System;

namespace com.rendaria.lorroria.util {
    public class EnvironmentUtils {
        /// <summary>
        /// True on Linux and other Unix systems (Mono reports them as PlatformID.Unix).
        /// </summary>
        public static bool IsLinux {
            get { return Environment.OSVersion.Platform == PlatformID.Unix; }
        }
    }
}
