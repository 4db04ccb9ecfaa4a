using System;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32;

namespace VELLENOCommon
{
    /// <summary>
    /// Runs file and database work as the CA service user when the settings ask for it.
    /// The settings are the fields of DraviTia's CAImpersonationMessage, kept under
    /// HKLM\SOFTWARE\LanviTo\VELLENO\Impersonation.
    /// </summary>
    public class CaUserImpersonation
    {
        private const string SettingsKey = "SOFTWARE\\LanviTo\\VELLENO\\Impersonation";
        private const int LOGON32_LOGON_INTERACTIVE = 2;
        private const int LOGON32_PROVIDER_DEFAULT = 0;

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LogonUser(string user, string domain, string password, int logonType, int logonProvider, out IntPtr token);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(IntPtr handle);

        private readonly string userName;
        private readonly string password;
        private readonly string domain;
        private readonly int logonType = LOGON32_LOGON_INTERACTIVE;
        private WindowsImpersonationContext context;

        public CaUserImpersonation()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SettingsKey))
            {
                if (key == null)
                    return;
                ImpersonationRequired = string.Equals(key.GetValue("ImpersonationRequired", "false").ToString(), "true", StringComparison.OrdinalIgnoreCase);
                userName = key.GetValue("ImpersonationUserName", "").ToString();
                password = key.GetValue("ImpersonationPassword", "").ToString();
                domain = key.GetValue("ImpersonationDomain", "").ToString();
                int.TryParse(key.GetValue("ImpersonationType", LOGON32_LOGON_INTERACTIVE).ToString(), out logonType);
            }
        }

        public bool ImpersonationRequired { get; private set; }

        public void BeginImpersonation()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                throw new PlatformNotSupportedException("User impersonation needs Windows logon sessions.");
            IntPtr token;
            if (!LogonUser(userName, domain, password, logonType, LOGON32_PROVIDER_DEFAULT, out token))
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            try
            {
                context = WindowsIdentity.Impersonate(token);
            }
            finally
            {
                CloseHandle(token);
            }
        }

        public void EndImpersonation()
        {
            if (context != null)
            {
                context.Undo();
                context = null;
            }
        }
    }
}
