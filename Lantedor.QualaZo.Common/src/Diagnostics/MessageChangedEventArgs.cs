/*
 * Carries the data sent when a diagnostic message changes: the new Message and a flag telling
 * whether initialisation caused the change. Both values are set only in the constructor, because
 * the setters are private, so the data stays fixed once handed to handlers. The one-argument
 * constructor passes false for the flag to the two-argument one.
 */
namespace Lantedor.QualaZo.Common.Diagnostics
{
    /// <summary>
    /// Provides event data for the diagnostic message changed event.
    /// </summary>
    [System.Serializable]
    public sealed class MessageChangedEventArgs : System.EventArgs
    {
        #region Properties

        /// <summary>
        /// Gets the new diagnostic message.
        /// </summary>
        public Message Message { get; private set; }

        /// <summary>
        /// Gets value indicating if the event happened because of the initialization.
        /// </summary>
        public bool Initialization { get; private set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageChangedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The new diagnostic message.</param>
        public MessageChangedEventArgs(Message message)
            : this(message, false)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageChangedEventArgs"/> class.
        /// </summary>
        /// <param name="message">The new diagnostic message.</param>
        /// <param name="initialization">Value indicating if the event happened because of the initialization.</param>
        public MessageChangedEventArgs(Message message, bool initialization)
        {
            // The message is stored exactly as passed; a null argument is not checked here, so
            // handlers may receive null.
            Message = message;
            // Holds false whenever the one-argument constructor was used.
            Initialization = initialization;
        }

        #endregion Constructor
    }
}
