using System;
using System.Windows.Media;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// An image with its associated ID. In some contexts, the returned image can be empty if
    /// the component is unable to track image ID validity. In these cases, the image are retrieved synchronously
    /// and could be heavy to transport.
    /// </summary>
    public class ImageWithId
    {
        #region Public Properties

        /// <summary>
        /// The image ID.
        /// </summary>
        public Guid Id { get; protected set; }

        /// <summary>
        /// The retrieved image.
        /// </summary>
        public ImageSource Image { get; protected set; }

        /// <summary>
        /// The timestamp of when the image was retrieved.
        /// </summary>
        public DateTime Timestamp { get; protected set; }

        #endregion
        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="id">The ID of that image.</param>
        /// <param name="image">The image.</param>
        /// <param name="timestamp">The timestamp when the image was retrieved.</param>
        public ImageWithId(Guid id, ImageSource image, DateTime timestamp)
        {
            // Image may be empty when the component cannot track whether the image ID is still
            // valid. Callers should check it before use.
            Id = id;
            Image = image;
            Timestamp = timestamp;
        }

        /// <summary>
        /// Empty constructor
        /// </summary>
        protected ImageWithId()
        {

        }
        #endregion
    }
}
