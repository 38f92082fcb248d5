/*
 * The tire image of one read of an overtime hit. It shows the picture as edited in the tire image
 * editor when there is one, else the read's own picture; Reset drops the edit.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    public sealed class TireImage : ContentControl
    {
        public static readonly DependencyProperty OriginalImageProperty =
            DependencyProperty.Register(nameof(OriginalImage), typeof(ImageSource), typeof(TireImage), new PropertyMetadata(null, OnImageChanged));

        public static readonly DependencyProperty ManipulatedImageProperty =
            DependencyProperty.Register(nameof(ManipulatedImage), typeof(ImageSource), typeof(TireImage), new PropertyMetadata(null, OnImageChanged));

        private readonly Image m_image = new Image { Stretch = Stretch.Uniform };

        public TireImage()
        {
            Content = m_image;
        }

        /// <summary>
        /// Gets or sets the read's own tire image.
        /// </summary>
        public ImageSource OriginalImage
        {
            get { return (ImageSource)GetValue(OriginalImageProperty); }
            set { SetValue(OriginalImageProperty, value); }
        }

        /// <summary>
        /// Gets or sets the picture edited in the tire image editor; null when not edited.
        /// </summary>
        public ImageSource ManipulatedImage
        {
            get { return (ImageSource)GetValue(ManipulatedImageProperty); }
            set { SetValue(ManipulatedImageProperty, value); }
        }

        /// <summary>
        /// Drops the edited picture, so the read's own image shows again.
        /// </summary>
        public void Reset()
        {
            ManipulatedImage = null;
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tireImage = (TireImage)d;
            tireImage.m_image.Source = tireImage.ManipulatedImage ?? tireImage.OriginalImage;
        }
    }
}
