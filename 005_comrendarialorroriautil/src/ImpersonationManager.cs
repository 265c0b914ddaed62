/*
 * Switches the current thread to another Windows account and back. ImpersonateUser logs on through
 * LogonUser and keeps both the token handle and the impersonation context in instance fields.
 * StopImpersonation undoes that context and closes the handle, so the two calls must be made in
 * that order on the same instance. Failures are logged and rethrown.
 */
using System;
using System.Security.Principal;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Permissions;

using log4net;

namespace com.rendaria.lorroria.util {
    /// <summary>
    /// A utility class to impersonate a Windows user.
    /// </summary>
    public class ImpersonationManager {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// SetLastError lets Marshal.GetLastWin32Error report why the logon failed.
        /// </summary>
        [ DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError=true) ]
        public static extern bool LogonUser(String lpszUsername,
            String lpszDomain,
            String lpszPassword,
            int dwLogonType,
            int dwLogonProvider,
            ref IntPtr phToken);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern bool CloseHandle(IntPtr handle);
        
        [DllImport("advapi32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern bool DuplicateToken(IntPtr ExistingTokenHandle,            
            int SECURITY_IMPERSONATION_LEVEL,          
            ref IntPtr DuplicateTokenHandle);        
              
        private WindowsImpersonationContext impersonatedUser;
        private IntPtr tokenHandle = new IntPtr(0);

        [PermissionSetAttribute(SecurityAction.Demand, Name = "FullTrust")]
        public void ImpersonateUser(string domainName, string userName, string password) {

            try {
                tokenHandle = IntPtr.Zero;
                // Logon type 2 is interactive logon and provider 0 is the default provider; on
                // success tokenHandle receives the new token.
                bool logged = LogonUser(userName, domainName, password, 2, 0, ref tokenHandle);
                if (!logged) {
                    log.Error("Impersonation Logon Failed.");
                    int ret = Marshal.GetLastWin32Error();
                    throw new System.ComponentModel.Win32Exception(ret);
                }
                log.Debug("Value of Windows NT token: " + tokenHandle);
                log.Debug("Before impersonation: " + WindowsIdentity.GetCurrent().Name);
                WindowsIdentity newId = new WindowsIdentity(tokenHandle);
                // The returned context is kept so StopImpersonation can return to the previous
                // identity.
                impersonatedUser = newId.Impersonate();
                log.Debug("After impersonation: " + WindowsIdentity.GetCurrent().Name);
            }
            catch (Exception ex) {
                log.Error("Exception occurred in the ImpersonateUser()." + ex.Message);
                throw ex;
            }
        }

        public void StopImpersonation() {
            try {
                impersonatedUser.Undo();
                log.Debug("After imersonation Undo: " + WindowsIdentity.GetCurrent().Name);
                // A zero handle means no logon produced a token, so there is nothing to close.
                if (tokenHandle!=IntPtr.Zero)
                    CloseHandle(tokenHandle); 
            } catch (Exception ex) {
                log.Error("Exception occurred in the StopImpersonation()." + ex.Message);
                throw ex;
            }
        }
    }
}
