/*
 * Supplies the configuration tool's identity to the QualaZo application base: a small icon, a large
 * logo and a fixed title. App hands out a new instance each time its ApplicationData property is
 * read.
 */
using System.Windows.Media;
using Lantedor.QualaZo.Patroller.Common.Application;
using Lantedor.QualaZo.Resource.Images;

namespace Lantedor.QualaZo.PatrollerConfigTool
{
    internal sealed class PatrollerConfigToolApplicationData : QualaZoApplicationData
    {
        #region Fields

        /// <summary>
        /// Title returns this constant unchanged, so the window title is not localized.
        /// </summary>
        internal const string PatrollerConfigToolApplicationName = "Lantedor Patroller Config Tool";

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the application's icon.
        /// </summary>
        /// <value>The application's icon.</value>
        public override ImageSource Icon => ImageProvider.GetImageSource(SmallImage.PatrollerConfigTool);

        /// <summary>
        /// Gets the application's logo.
        /// </summary>
        /// <value>The application's logo.</value>
        public override ImageSource Logo => ImageProvider.GetImageSource(LargeImage.PatrollerConfigTool);

        /// <summary>
        /// Gets the application's title.
        /// </summary>
        /// <value>The application's title.</value>
        public override string Title => PatrollerConfigToolApplicationName;

        #endregion Properties
    }
}
