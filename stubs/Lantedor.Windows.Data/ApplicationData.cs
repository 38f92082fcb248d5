// Stand-in for the maker's Lantedor.Windows.Data application description and splash screen
// contents: what a program shows about itself (title, icon, logo, copyright, version) and on its
// splash screen. A UI host library: plain bases that keep no state; images from pack URIs are
// loaded with WPF's BitmapImage, and a failed load gives null.
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lantedor.Windows.Data.Application
{
    public abstract class ApplicationData
    {
        public virtual ImageSource Icon => null;

        public virtual ImageSource Logo => null;

        public virtual string Copyright => string.Empty;

        public virtual string Title => string.Empty;

        public virtual string ShortTitle => Title;

        public virtual string VersionString => string.Empty;
    }

    public class SplashScreenData
    {
        public virtual ImageSource SplashScreenBackgroundImage => null;

        public virtual string CancelButtonTooltip => string.Empty;

        public virtual string MinimizeButtonTooltip => string.Empty;

        protected ImageSource LoadImageSourceSafe(Uri uri)
        {
            try
            {
                return new BitmapImage(uri);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
