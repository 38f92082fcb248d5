/*
 * Exposes a button image's current state and raises an event when it changes.
 */
namespace QualaZo.Common.Utilities.Gui
{
    public interface IImageStateProvider
    {
        ImageState ImageState { get; }
        event ImageStateChangedHandler ImageStateChanged;
    }
}
