/*
 * Builds the splash-screen background by drawing a template image, a product logo and the running
 * executable's icon into one frozen bitmap. The property getter loads the logo from a pack URI and
 * passes it down a chain of overloads. The one-argument overload adds the icon from the entry
 * assembly's resources, and the two-argument overload does the drawing. Each read of
 * SplashScreenBackgroundImage renders a new bitmap.
 */
using System;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Common
{
    /// <summary>
    /// Holds QualaZo Splash Screen data
    /// </summary>
    public class QualaZoSplashScreenData : Lantedor.Windows.Data.Application.SplashScreenData
    {
        /// <summary>
        /// Gets the <see cref="T:System.Windows.Media.ImageSource"/> to be displayed in splash screen
        /// </summary>
        public override System.Windows.Media.ImageSource SplashScreenBackgroundImage
        {
            get
            {
                // The logo comes from the images resource assembly, not from the entry assembly.
                ImageSource logo = LoadImageSourceSafe(new System.Uri("pack://application:,,,/Lantedor.QualaZo.Resource.Images;Component/LogoQualaZo.png"));

                return GenerateSplashImage(logo);
            }
        }

        /// <summary>
        /// Gets Cancel button Tooltip
        /// </summary>
        public override string CancelButtonTooltip
        {
            get { return Resource.Strings.Language.STE_TOOLTIP_CANCEL_SPLASHSCREEN; }
        }

        /// <summary>
        /// Gets Minimize button Tooltip
        /// </summary>
        public override string MinimizeButtonTooltip
        {
            get { return Resource.Strings.Language.STE_TOOLTIP_MINIMIZE_SPLASHSCREEN; }
        }

        /// <summary>
        /// Generate dynamically the Splash image
        /// </summary>
        protected ImageSource GenerateSplashImage()
        {
            var logo = Resource.Images.ImageProvider.GetImageSource(Resource.Images.SplashImage.Logo);
            return GenerateSplashImage(logo);
        }

        /// <summary>
        /// Generate dynamically the Splash image
        /// </summary>
        protected ImageSource GenerateSplashImage(ImageSource logo)
        {
            var entryAssemblyName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            var iconUri = new Uri(string.Format("pack://application:,,,/{0};Component/Resources/{1}.png", entryAssemblyName, "Icon"));
            var icon = LoadImageSourceSafe(iconUri);

            return GenerateSplashImage(logo, icon);
        }

        /// <summary>
        /// Generate dynamically the Splash image
        /// </summary>
        protected ImageSource GenerateSplashImage(ImageSource logo, ImageSource icon)
        {
            // Both images are required, and null for either one throws before anything is drawn.
            if (logo == null)
                throw new ArgumentNullException("logo");

            if (icon == null)
                throw new ArgumentNullException("icon");

            var templateImage = Resource.Images.ImageProvider.GetImageSource(Resource.Images.SplashImage.SplashBackground);
            int nWidth = templateImage.PixelWidth;

            var visual = new DrawingVisual();
            var dc = visual.RenderOpen();
            // Draw order sets stacking, so the template goes first as the background and the logo
            // and icon are painted over it.
            dc.DrawImage(templateImage, new System.Windows.Rect(0, 0, templateImage.Width, templateImage.Height));
            dc.DrawImage(logo, new System.Windows.Rect(60, 50, logo.Width, logo.Height));
            // The icon sits flush right, 30 units from the top: a template 600 pixels wide with a
            // 64-wide icon gives x = 536.
            dc.DrawImage(icon, new System.Windows.Rect(nWidth - icon.Width, 30, icon.Width, icon.Height));

            // The drawing context must be closed to commit its content before the visual is
            // rendered to a bitmap.
            dc.Close();

            var imageSize = new System.Windows.Size(templateImage.Width, templateImage.Height);
            var oWritableImage = Lantedor.Utils.Utilities.RenderWriteableBitmap(visual, imageSize);
            // Freezing makes the bitmap read-only, so it can be handed to other threads.
            oWritableImage.Freeze();

            return oWritableImage;
        }
    }
}
