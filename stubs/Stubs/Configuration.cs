// Stand-in for the platform configuration library: the auditing registry keys, kept in the
// registry of the running framework (Mono keeps it as files under /etc/mono/registry and
// ~/.mono/registry).
using Microsoft.Win32;

namespace ThermoFisher.Foundation.Configuration
{
    public enum AuditingLocalMachineRegistryKey
    {
        Audit,
        Files
    }

    public enum AuditingCurrentUserRegistryKey
    {
        AUDITING_CURRENT_USER_APPLICATION_ROOT
    }

    public static class PlatformRegistry
    {
        /// <summary>
        /// Opens HKEY_LOCAL_MACHINE\SOFTWARE\Auditing\(Audit|Files); with write access asked the
        /// key is created when missing, otherwise a missing key gives null.
        /// </summary>
        public static RegistryKey GetLocalMachineRegistryKey(AuditingLocalMachineRegistryKey key, RegistryKeyPermissionCheck permission)
        {
            return Open(Registry.LocalMachine, @"SOFTWARE\Auditing\" + key, permission);
        }

        /// <summary>
        /// Opens HKEY_CURRENT_USER\SOFTWARE\Auditing\Library Manager, as above.
        /// </summary>
        public static RegistryKey GetCurrentUserRegistryKey(AuditingCurrentUserRegistryKey key, RegistryKeyPermissionCheck permission)
        {
            return Open(Registry.CurrentUser, @"SOFTWARE\Auditing\Library Manager", permission);
        }

        private static RegistryKey Open(RegistryKey root, string path, RegistryKeyPermissionCheck permission)
        {
            if (permission == RegistryKeyPermissionCheck.ReadWriteSubTree)
            {
                return root.CreateSubKey(path, permission);
            }
            return root.OpenSubKey(path, false);
        }
    }
}
