// Stand-in for the maker's Lantedor.Windows.Controls zoomable image: an image the user can pan,
// zoom and rotate with the fingers, and the picture as it was left. A UI library: here the image
// is shown as it is (no gestures), so the manipulated picture is the image itself.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Lantedor.Windows.Controls.Zoom
{
    public class ZoomableImage : ContentControl, IDisposable
    {
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register(nameof(Image), typeof(ImageSource), typeof(ZoomableImage), new PropertyMetadata(null, OnImageChanged));

        private readonly Image m_image = new Image { Stretch = Stretch.Uniform };

        public ZoomableImage()
        {
            Content = m_image;
        }

        /// <summary>Raised while the user pans, zooms or rotates the image (never, in the stand-in).</summary>
        public event EventHandler Manipulating;

        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>The picture as the user left it.</summary>
        public BitmapSource GetManipulatedBitmap()
        {
            return Image as BitmapSource;
        }

        public void Dispose()
        {
            Image = null;
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ZoomableImage)d).m_image.Source = (ImageSource)e.NewValue;
        }
    }
}
