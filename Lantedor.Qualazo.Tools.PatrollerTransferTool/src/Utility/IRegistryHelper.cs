/*
 * Looks up where an installed program lives, behind an interface so the Patroller page can be
 * given its own helper.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility
{
    public interface IRegistryHelper
    {
        /// <summary>
        /// The install folder of the program with this display name, or null when none is found.
        /// </summary>
        string GetInstallLocation(string displayName);
    }
}
