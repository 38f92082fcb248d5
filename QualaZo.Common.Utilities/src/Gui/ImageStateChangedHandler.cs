/*
 * Callback for ImageStateChanged, receiving the sender and an ImageStateEventArgs.
 */
namespace QualaZo.Common.Utilities.Gui
{
    public delegate void ImageStateChangedHandler(object sender, ImageStateEventArgs e);
}
