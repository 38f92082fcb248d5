namespace QualaZo.Mobile.ServerContext.HitExport
{
    using Common = Lantedor.QualaZo.Common;

    /// <summary>
    /// Settings for hit export context
    /// </summary>
    public static class HitExportSettings
    {
        /// <summary>
        /// Every category key below is built on this prefix, so changing it renames all six stored
        /// setting keys at once.
        /// </summary>
        public const string HitExportCombinedPrefix = "Mobile.Context.HitExport.";

        private const string CategoryClearData = HitExportCombinedPrefix + "Clear exported XML files on startup";
        private const string CategoryCreateOnAccept = HitExportCombinedPrefix + "Export XML file after accepting a hit";
        private const string CategoryUniqueFilesEveryTime = HitExportCombinedPrefix + "Create a different XML file each time";
        private const string CategoryFilename = HitExportCombinedPrefix + "Name of the created XML file";
        private const string CategoryExportPath = HitExportCombinedPrefix + "Where to save the created XML file";
        private const string CategoryTemplateFile = HitExportCombinedPrefix + "Name of the XML template file to use";

        /// <summary>
        /// Whether Xml files should be cleared from the ExportDirectory when starting the application.
        /// </summary>
        [Common.Settings(CategoryClearData, Order = 1, Comment = "Clear all exported files when starting the application")]
        public static bool ClearExportedDataOnStartup { get; set; }

        /// <summary>
        /// Whether Xml file should be created on validation or at every pass.
        /// </summary>
        [Common.Settings(CategoryCreateOnAccept, Order = 2, Comment = "Create the Xml file on accept hit instead of enforced")]
        public static bool CreateFileOnAccept { get; set; }

        /// <summary>
        /// Whether Xml files generated should always be a new unique file with a timestamp appended to it or override the previous output.
        /// </summary>
        [Common.Settings(CategoryUniqueFilesEveryTime, Order = 3, Comment = "XML enforced hit file are all new unique files.")]
        public static bool CreateUniqueFiles { get; set; }

        /// <summary>
        /// Path where to store the resulting xml
        /// </summary>
        [Common.Settings(CategoryExportPath, Order = 5, Comment = "XML enforced hit file location.")]
        public static string ExportDirectory { get; set; }

        /// <summary>
        /// The filename for the resulting xml
        /// </summary>
        [Common.Settings(CategoryFilename, Order = 4, Comment = "XML enforced hit filename.")]
        public static string FileName { get; set; }

        /// <summary>
        /// Filename for the template XML
        /// </summary>
        [Common.Settings(CategoryTemplateFile, Order = 6, Comment = "XML template enforced hit filename.")]
        public static string TemplateFile { get; set; }

        /// <summary>
        /// Defaults are assigned here rather than in property initializers; the settings attributes
        /// may later overwrite them with configured values.
        /// </summary>
        static HitExportSettings()
        {
            ClearExportedDataOnStartup = true;
            // False means the file is written when a hit is enforced; true moves the export to the
            // moment the hit is accepted.
            CreateFileOnAccept = false;
            // False makes each export overwrite the same FileName.
            CreateUniqueFiles = false;
            FileName = "HitExported.xml";
            // Default ends with a separator; a configured value may lack one, so combine it with
            // FileName through path joining, not string concatenation.
            ExportDirectory = @"C:\HitExportContext\";
            // Relative path with a Windows separator, so the template is looked up under the
            // TemplateFiles folder relative to the working directory, not inside ExportDirectory.
            TemplateFile = "TemplateFiles" + @"\" + @"HitExportTemplate.xml";
        }
    }
}
