/*
 * Supplies product-wide values: the company and product folder name, the executable's location,
 * three application-data folders built from that name, and the file version of the entry assembly.
 * The folder and version getters compute their value on first use and cache it in static fields
 * without any locking. PatrollerKnownFolders builds its source and target paths from these
 * members.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Lantedor.QualaZo.Common.Configuration
{
    /// <summary>
    ///     Class that holds product and version information.
    /// </summary>
    public static class Product
    {
        /// <summary>
        /// These two names make up CompanyAndProductNamePath, on which every data folder below is
        /// built.
        /// </summary>
        private const string Company = "Lantedor";
        private const string ProductName = "QualaZo Patroller";
        
        private static string s_localApplicationDataPath;
        private static string s_machineApplicationDataPath;
        private static string s_roamingApplicationDataPath;
        private static Version s_version;

        /// <summary>
        ///     Gets the company and product name path.
        /// </summary>
        public static string CompanyAndProductNamePath
        {
            // This gives "Lantedor\QualaZo Patroller".
            get { return Path.Combine(Product.Company, Product.ProductName); }
        }

        /// <summary>
        ///     Gets the location path of the executable.
        /// </summary>
        public static string Location
        {
            get
            {
                // GetEntryAssembly can return null, for example when the process was not started
                // from a managed executable; the assembly containing this class is used in that
                // case.
                var entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly == null)
                    return Assembly.GetExecutingAssembly().Location;

                return entryAssembly.Location;
            }
        }

        /// <summary>
        ///     Local app data path.
        /// </summary>
        public static string LocalApplicationData
        {
            get
            {
                // Built lazily: the user's LocalApplicationData folder joined with
                // CompanyAndProductNamePath, then cached in the static field.
                if (string.IsNullOrEmpty(s_localApplicationDataPath))
                {
                    var localApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    s_localApplicationDataPath = Path.Combine(localApplicationDataPath, Product.CompanyAndProductNamePath);
                }

                return s_localApplicationDataPath;
            }
        }

        /// <summary>
        ///     Machine app data path.
        /// </summary>
        public static string MachineApplicationData
        {
            get
            {
                // Same lazy pattern, based on the machine-wide CommonApplicationData folder.
                if (string.IsNullOrEmpty(s_machineApplicationDataPath))
                {
                    var machineApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                    s_machineApplicationDataPath = Path.Combine(machineApplicationDataPath, Product.CompanyAndProductNamePath);
                }

                return s_machineApplicationDataPath;
            }
        }

        /// <summary>
        ///     Roaming app data path.
        /// </summary>
        public static string RoamingApplicationData
        {
            get
            {
                // Same lazy pattern, based on the user's roaming ApplicationData folder.
                if (string.IsNullOrEmpty(s_roamingApplicationDataPath))
                {
                    var roamingApplicationDataPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                    s_roamingApplicationDataPath = Path.Combine(roamingApplicationDataPath, Product.CompanyAndProductNamePath);
                }

                return s_roamingApplicationDataPath;
            }
        }

        /// <summary>
        ///     Gets the version of the application.
        /// </summary>
        public static Version Version
        {
            get
            {
                // The version is cached only after a successful parse. When none is found,
                // s_version stays null, so each call tries again and returns 0.0.0.0.
                if (s_version == null)
                {
                    // Same fallback as Location: the entry assembly first, otherwise the executing
                    // assembly.
                    var executablePath = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly())?.Location;
                    if (!string.IsNullOrEmpty(executablePath))
                    {
                        // FileVersion may be null or not in a dotted numeric form; the fallback
                        // version is then returned.
                        Version version;
                        if (Version.TryParse(FileVersionInfo.GetVersionInfo(executablePath).FileVersion, out version) && version != null)
                            s_version = version;
                    }
                }

                return s_version ?? new Version(0, 0, 0, 0);
            }
        }
    }
}
