/*
 * Gives the base application data the Patroller window title and two images: the icon from the
 * small image set and the logo from the large set, both resolved through ImageProvider on every
 * read.
 */
using System.Windows.Media;
using Lantedor.QualaZo.Patroller.Common.Application;
using Lantedor.QualaZo.Resource.Images;

namespace Lantedor.QualaZo.Patroller
{
    /// <summary>
    /// Implementation of the ApplicationData class for Patroller.
    /// </summary>
    public sealed class PatrollerApplicationData : QualaZoApplicationData
    {
        /// <summary>
        /// As a const, the title text is compiled directly into each use, including the Title
        /// property below.
        /// </summary>
        internal const string PatrollerApplicationName = "Lantedor Patroller";

        public override ImageSource Icon
        {
            get { return ImageProvider.GetImageSource(SmallImage.QualaZoSmallIcon); }
        }

        public override ImageSource Logo
        {
            get { return ImageProvider.GetImageSource(LargeImage.QualaZoLicensePlateRecognitionMobile); }
        }

        public override string Title
        {
            get { return PatrollerApplicationName; }
        }
    }
}
