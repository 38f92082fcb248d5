/*
 * Computes a fixed set of folder paths once, in the static constructor. Source paths are absolute:
 * they lie under the running executable's directory or are the machine and local application-data
 * folders from Product. Target paths are relative names under MobileClient, or two
 * application-data labels joined with Product.CompanyAndProductNamePath. The fields are static
 * readonly, so their values never change after the class is first used.
 */
using System.IO;

namespace Lantedor.QualaZo.Common.Configuration
{
    /// <summary>
    ///     Contains QualaZo Application / Paths
    ///     @source  Program Files/ Lantedor QualaZo Patroller/ QualaZoPatroller.exe
    ///     @target  ProgramData / Lantedor QualaZo Patroller/ Program/
    /// </summary>
    public class PatrollerKnownFolders
    {
        public static readonly string PatrollerExecutable;
        public static readonly string SourceAppData;
        public static readonly string SourceCommonAppData;
        public static readonly string SourceConfigurationFiles;
        public static readonly string SourceHotlistFiles;
        public static readonly string SourceLiveFiles;
        public static readonly string SourceLocalAppData;
        public static readonly string SourcePermitFiles;
        public static readonly string SourceTransferFiles;
        public static readonly string SourceTemplateFiles;

        public static readonly string TargetCommonAppData;
        public static readonly string TargetLocalAppData;
        public static readonly string TargetInstallShield;

        public static readonly string TargetMobileClient;
        public static readonly string TargetConfigurationFiles;
        public static readonly string TargetHotlistFiles;
        public static readonly string TargetLiveFiles;
        public static readonly string TargetPermitFiles;
        public static readonly string TargetTransferFiles;
        public static readonly string TargetTemplateFiles;

        /// <summary>
        ///     Initializes the <see cref="PatrollerKnownFolders" /> properties.
        /// </summary>
        static PatrollerKnownFolders()
        {
            // Executable path
            PatrollerExecutable = Path.GetDirectoryName(Product.Location) ?? string.Empty;

            // Every executable-based source folder is built under PatrollerExecutable. If
            // Product.Location has no directory part, GetDirectoryName returns null,
            // PatrollerExecutable becomes empty, and these become bare relative names.
            SourceConfigurationFiles = Path.Combine(PatrollerExecutable, "ConfigurationFiles");
            SourceCommonAppData = Product.MachineApplicationData;
            SourceHotlistFiles = Path.Combine(PatrollerExecutable, "HotlistFiles");
            SourceLiveFiles = Path.Combine(PatrollerExecutable, "Live");
            SourceLocalAppData = Product.LocalApplicationData;
            SourcePermitFiles = Path.Combine(PatrollerExecutable, "PermitFiles");
            SourceTransferFiles = Path.Combine(PatrollerExecutable, "TransferFiles");
            SourceTemplateFiles = Path.Combine(PatrollerExecutable, "TemplateFiles");


            // Target Global folders
            TargetCommonAppData = Path.Combine("CommonAppData-ProgramData", Product.CompanyAndProductNamePath);
            // Targets are relative: a fixed label followed by the company and product folder, not
            // an absolute system path.
            TargetLocalAppData = Path.Combine("AppData-Local", Product.CompanyAndProductNamePath);
            TargetInstallShield = "InstallShield";

            // Mobile Global folders
            TargetMobileClient = "MobileClient";
            // Each mobile target is the MobileClient folder plus the same leaf name as its source,
            // for example MobileClient joined with HotlistFiles.
            TargetConfigurationFiles = Path.Combine(TargetMobileClient, "ConfigurationFiles");
            TargetHotlistFiles = Path.Combine(TargetMobileClient, "HotlistFiles");
            TargetLiveFiles = Path.Combine(TargetMobileClient, "Live");
            TargetPermitFiles = Path.Combine(TargetMobileClient, "PermitFiles");
            TargetTransferFiles = Path.Combine(TargetMobileClient, "TransferFiles");
            TargetTemplateFiles = Path.Combine(TargetMobileClient, "TemplateFiles");
        }
    }
}
