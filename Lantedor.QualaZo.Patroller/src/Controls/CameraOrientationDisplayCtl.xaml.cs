/*
 * Shows which way the localization cameras face by lighting one of six direction images
 * (front-left, front, front-right, rear-left, rear, rear-right) and dimming the rest. The
 * CameraOrientation dependency property drives it. Setting the property fires the static change
 * callback, which forwards to the instance and re-runs UpdateImages. The constructor also calls
 * UpdateImages once, because WPF does not raise the change callback for the default value Unknown.
 */
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Resource.Images;
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.QualaZo.Patroller.Controls
{
    /// <summary>
    /// Interface logic of Camera Orientation display control.
    /// </summary>
    public partial class CameraOrientationDisplayCtl : UserControl
    {
        #region Dependency Properties

        /// <summary>
        /// Camera orientation of localization cameras.
        /// </summary>
        public static readonly DependencyProperty CameraOrientationProperty =
            DependencyProperty.Register(nameof(CameraOrientation),
                typeof(CameraOrientationType),
                typeof(CameraOrientationDisplayCtl),
                new PropertyMetadata(CameraOrientationType.Unknown, OnPropertyCameraOrientationChanged));

        /// <summary>
        /// Camera orientation of localization cameras.
        /// </summary>
        public CameraOrientationType CameraOrientation
        {
            get { return (CameraOrientationType)GetValue(CameraOrientationProperty); }
            set { SetValue(CameraOrientationProperty, value); }
        }

        #endregion Dependency Properties

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public CameraOrientationDisplayCtl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the m_image elements. With the
            // default Unknown, every image gets its Off picture.
            UpdateImages();
        }

        #endregion

        #region Event

        /// <summary>
        /// Called when CameraOrientation changed
        /// </summary>
        private static void OnPropertyCameraOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared by every instance, so the sender is cast back to
            // find which control to refresh.
            if (d is CameraOrientationDisplayCtl ctl)
            {
                ctl.OnCameraOrientationChanged();
            }
        }

        /// <summary>
        /// Called when Camera Orientation changed
        /// </summary>
        private void OnCameraOrientationChanged()
        {
            UpdateImages();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Update images in camera orientation display control
        /// </summary>
        private void UpdateImages()
        {
            // Each image tests the same property against a single orientation, so at most one
            // image shows On. Left and Right light the front-left and front-right images, and a
            // value tested by none of the six, such as Unknown, leaves all of them Off.
            m_imageFrontLeft.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.Left
                ? PatrollerImage.OrientationFrontLeftOn
                : PatrollerImage.OrientationFrontLeftOff);
            m_imageFront.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.FrontCenter
                ? PatrollerImage.OrientationFrontOn
                : PatrollerImage.OrientationFrontOff);
            m_imageFrontRight.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.Right
                ? PatrollerImage.OrientationFrontRightOn
                : PatrollerImage.OrientationFrontRightOff);
            m_imageRearLeft.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.RearLeft
                ? PatrollerImage.OrientationRearLeftOn
                : PatrollerImage.OrientationRearLeftOff);
            m_imageRear.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.RearCenter
                ? PatrollerImage.OrientationRearOn
                : PatrollerImage.OrientationRearOff);
            m_imageRearRight.Source = ImageProvider.GetImageSource(CameraOrientation == CameraOrientationType.RearRight
                ? PatrollerImage.OrientationRearRightOn
                : PatrollerImage.OrientationRearRightOff);
        }

        #endregion
    }

}
