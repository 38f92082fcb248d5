using System;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common
{
    /// <summary>
    /// Represents the event arguments for an LPR image click event.
    /// </summary>
    public class LprImageClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the form from which the image click originated.
        /// </summary>
        public LprImageClickedSourceForm SourceForm { get; private set; }

        /// <summary>
        /// Gets the vehicle associated with the image click.
        /// </summary>
        public Vehicle Vehicle { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LprImageClickedEventArgs"/> class.
        /// </summary>
        /// <param name="sourceForm">The form from which the image click originated.</param>
        /// <param name="vehicle">The vehicle associated with the image click.</param>
        public LprImageClickedEventArgs(LprImageClickedSourceForm sourceForm, Vehicle vehicle)
        {
            // Both values are stored as given; a null vehicle is not rejected here.
            SourceForm = sourceForm;
            Vehicle = vehicle;
        }
    }
}
