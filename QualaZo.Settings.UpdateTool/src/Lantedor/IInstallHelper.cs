/*
 * Declares a COM-visible interface, under a fixed GUID, for creating or updating patroller
 * settings and for reading or saving a culture name.
 */
using System;
using System.Runtime.InteropServices;

namespace Lantedor
{
    /// <summary>
    /// COM-visible installer helper interface
    /// </summary>
    [ComVisible(true)]
    [Guid("2A25667A-F27E-43f9-BA21-6B522D8C422F")]
    public interface IInstallHelper
    {
        void CreateOrUpdatePatrollerSettings(string installationPath, int patrollerType);
        string GetCulture();
        void SaveCulture(string cultureName);
    }
}
