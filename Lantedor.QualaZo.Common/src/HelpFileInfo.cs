namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Class to handle information about QualaZoHelp files
    /// </summary>
    public struct HelpFileInfo
    {
        /// <summary>
        /// The help file name
        /// </summary>
        public string HelpFileName;

        /// <summary>
        /// The culture english name
        /// </summary>
        public string CultureEnglishName;

        /// <summary>
        /// The culture ISO code
        /// </summary>
        public string CultureISOCode;
    }
}
