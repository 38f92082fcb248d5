/*
 * Contract for objects that receive plate reads and their tire images. A provider hands each read
 * to HandleLicensePlateChanged. IsTireImageNeeded answers whether an image with a given time stamp
 * and source is still wanted for the current read. HandleNewTireImage attaches an image to that
 * read, so the listener must keep track of which read is current across the three calls.
 */
using QualaZo.Common.Objects.PlateReader.Service.Interface;
using Lantedor.QualaZo.Common.Communication;
using System;

namespace Lantedor.QualaZo.Patroller.Core.Communication
{
    public interface ILicensePlateListener : IListener
    {
        /// <summary>
        /// Called when the ILicensePlateReader provider dispatches a license plate changed event.
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        void HandleLicensePlateChanged(ILicensePlateProvider source, LicensePlateEventArgs e);

        /// <summary>
        /// Determines if a given tire Image is still needed for the current read.
        /// </summary>
        /// <param name="imageTimeStamp">Time stamp of the obtained image</param>
        /// <param name="sourceUrl">Source of the image.</param>
        /// <returns>True if the tire image is still needed, false if not.</returns>
        bool IsTireImageNeeded(DateTime imageTimeStamp, string sourceUrl);

        /// <summary>
        /// Updates tire image for the current read
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void HandleNewTireImage(object sender, TireImageEventArgs e);
    }
}
