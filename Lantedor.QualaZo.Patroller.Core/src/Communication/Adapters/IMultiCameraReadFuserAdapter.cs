/*
 * Contract for fusing plate reads from several cameras. Each camera's read goes in through AddRead
 * along with its camera index. LatencyReached tells the fuser that a read's waiting time is over,
 * and fused results come back through the FusedReadOutput event. Reads must implement
 * IReadForMultiCameraReadFuserAdapter, which supplies the plate text, confidence score, image as
 * text, time stamp and a short log description.
 */
using System;
using Lantedor.QualaZo.Patroller.Core.ReadFusing;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    /// <summary>
    /// MultiCameraReadFuserAdapter interface.
    /// <typeparamref name="TRead">ILicensePlateRead derived Type.</typeparamref>
    /// </summary>
    public interface IMultiCameraReadFuserAdapter<TRead>
        where TRead : IReadForMultiCameraReadFuserAdapter
    {
        /// <summary>
        /// Event triggered when one or more FusedHits were emitted through
        /// the ReadFuser.
        /// </summary>
        event EventHandler<FusedReadOutputEventArgs<TRead>> FusedReadOutput;

        /// <summary>
        /// Method for feeding the MultiCameraReadFuserAdapter Reads.
        /// </summary>
        /// <param name="read">ILicensePlateRead derived Type.</param>
        /// <param name="cameraIndex">LPRCamera Index.</param>
        /// <returns>
        /// None.
        /// </returns>
        void AddRead(TRead read, int cameraIndex);

        /// <summary>
        /// Method to send the Latency event to the ReadFuser.
        /// </summary>
        /// <param name="read">ILicensePlateRead derived Type.</param>
        /// <returns>
        /// None.
        /// </returns>
        void LatencyReached(TRead read);
    }

    /// <summary>
    /// Interface for reads in the MultiCameraReadFuserAdapter class.
    /// </summary>
    public interface IReadForMultiCameraReadFuserAdapter
    {
        /// <summary>
        /// Confidence of the read as a float; no range is enforced by this contract.
        /// </summary>
        float ConfidenceScore { get; }

        string LprImageAsText { get; }

        string Read { get; }

        string ShortDescriptionForLog { get; }

        /// <summary>
        /// Time of the read, which the fuser receives along with the camera index given to AddRead.
        /// </summary>
        DateTime TimeStamp { get; }
    }
}
