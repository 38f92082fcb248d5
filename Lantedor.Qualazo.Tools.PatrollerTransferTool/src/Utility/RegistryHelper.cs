/*
 * Reads the machine's list of installed programs (the Uninstall key, 64-bit view first, then the
 * 32-bit one) and returns the InstallLocation of the entry whose DisplayName matches exactly.
 */
using Microsoft.Win32;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility
{
    public class RegistryHelper : IRegistryHelper
    {
        private const string UninstallKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public string GetInstallLocation(string displayName)
        {
            foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                using (RegistryKey uninstallKey = baseKey.OpenSubKey(UninstallKeyPath))
                {
                    if (uninstallKey == null)
                        continue;

                    foreach (string programKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (RegistryKey programKey = uninstallKey.OpenSubKey(programKeyName))
                        {
                            if (programKey != null && programKey.GetValue("DisplayName") as string == displayName)
                                return programKey.GetValue("InstallLocation") as string;
                        }
                    }
                }
            }

            return null;
        }
    }
}
