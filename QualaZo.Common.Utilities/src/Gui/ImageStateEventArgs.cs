using System;
using System.Windows.Forms;
using QualaZo.Common.Utilities.Geometry;

namespace QualaZo.Common.Utilities.Gui
{
    /// <summary>
    /// Class to generate image state change event arguments.
    /// </summary>
    public class ImageStateEventArgs : EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so a handler sees the state that was passed when the event
        /// was raised.
        /// </summary>
        private ImageState _imageState;

        /// <summary>
        /// Property which retrieves the current image state.
        /// </summary>
        public ImageState ImageState
        {
            get
            {
                return _imageState;
            }
        }

        /// <summary>
        /// Initializes a new instance of the ImageStateEventArgs class.
        /// </summary>
        /// <param name="imageState">Current image state.</param>
        public ImageStateEventArgs(ImageState imageState)
        {
            _imageState = imageState;
        }
    }
}
