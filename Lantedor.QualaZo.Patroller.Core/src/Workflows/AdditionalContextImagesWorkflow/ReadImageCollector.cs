using System;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Patroller.Core.Workflows.AdditionalContextImagesWorkflow
{
    /// <summary>
    /// Collector for all read image capture parameters of one read.
    /// </summary>
    public class ReadImageCollector
    {
        public ReadImageParameters CaptureParameters { get; }

        /// <summary>
        /// Determine if the read image parameter are ready for image collecting.
        /// </summary>
        public bool IsReady => CaptureParameters.IsReady;

        /// <summary>
        /// The original read
        /// </summary>
        public Vehicle Read { get; }

        /// <summary>
        /// On event for when every parameters are ready.
        /// </summary>
        public event EventHandler Ready;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="read"></param>
        /// <param name="captureParameters"></param>
        public ReadImageCollector(Vehicle read, ReadImageParameters captureParameters)
        {
            // The read is kept unchanged so the handler of Ready gets the vehicle the captures
            // belong to.
            Read = read;
            CaptureParameters = captureParameters;
            // Relays the parameters' Ready event with this collector as sender, so a handler can
            // tell which read became ready.
            captureParameters.Ready += (sender, e) => Ready?.Invoke(this, e);
        }
    }
}
