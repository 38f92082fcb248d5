namespace QualaZo.Mobile.ServerContext.PlateCopy
{
    using Common = Lantedor.QualaZo.Common;

    /// <summary>
    /// Settings for the plate copy context, stored under the "Mobile.Context.PlateCopy." keys.
    /// </summary>
    public static class PlateCopySettings
    {
        /// <summary>
        /// Every category key below is built on this prefix.
        /// </summary>
        public const string PlateCopyCombinedPrefix = ContextSettings.MainPrefix + "PlateCopy.";

        private const string CategoryClearData = PlateCopyCombinedPrefix + "Clear exported files on startup";
        private const string CategoryOnlyOnHits = PlateCopyCombinedPrefix + "Ignore clicks in the hit list and rail view";
        private const string CategoryUseClipboard = PlateCopyCombinedPrefix + "Copy the plate number to the clipboard";
        private const string CategoryFilename = PlateCopyCombinedPrefix + "Name of the created XML file";
        private const string CategoryExportPath = PlateCopyCombinedPrefix + "Where to save the created XML file";
        private const string CategoryTemplateFile = PlateCopyCombinedPrefix + "Name of the XML template file to use";

        /// <summary>
        /// Whether the exported xml and jpg files are cleared from the ExportDirectory when the context starts.
        /// </summary>
        [Common.Settings(CategoryClearData, Order = 1, Comment = "Clear all exported files when starting the application")]
        public static bool ClearExportedDataOnStartup { get; set; }

        /// <summary>
        /// Whether clicks on plate images in the hot list list and the rail view are ignored.
        /// </summary>
        [Common.Settings(CategoryOnlyOnHits, Order = 2, Comment = "Ignore plate image clicks from the hot list list and the rail view")]
        public static bool OnlyOnHits { get; set; }

        /// <summary>
        /// Whether the clicked plate number is copied to the clipboard.
        /// </summary>
        [Common.Settings(CategoryUseClipboard, Order = 3, Comment = "Copy the plate number to the clipboard")]
        public static bool UseClipboard { get; set; }

        /// <summary>
        /// The file name, without extension, of the resulting xml; the images take it as prefix.
        /// </summary>
        [Common.Settings(CategoryFilename, Order = 4, Comment = "XML plate copy filename, without extension.")]
        public static string FileName { get; set; }

        /// <summary>
        /// Path where to store the resulting xml and images.
        /// </summary>
        [Common.Settings(CategoryExportPath, Order = 5, Comment = "XML plate copy file location.")]
        public static string ExportDirectory { get; set; }

        /// <summary>
        /// Filename for the template XML.
        /// </summary>
        [Common.Settings(CategoryTemplateFile, Order = 6, Comment = "XML template plate copy filename.")]
        public static string TemplateFile { get; set; }

        /// <summary>
        /// Defaults, which the settings attributes may later overwrite with configured values.
        /// </summary>
        static PlateCopySettings()
        {
            ClearExportedDataOnStartup = true;
            OnlyOnHits = false;
            UseClipboard = true;
            FileName = "PlateCopy";
            ExportDirectory = @"C:\PlateCopyContext\";
            TemplateFile = "TemplateFiles" + @"\" + @"PlateCopyTemplate.xml";
        }
    }
}
