/*
 * Holds the data of one plate read: camera, plate text, region, confidence, image file paths,
 * plate position in the image, speed, time and vehicle type, with no logic of its own.
 */
using System;

namespace Lantedor.QualaZo.Patroller.Core.IO.Lpr.Elsag
{
    /// <summary>
    /// General Information about the read.
    /// </summary>
    internal class ElsagRead
    {
        #region Properties

        public string CameraName { get; set; }

        /// <summary>
        /// Kept as text rather than a number.
        /// </summary>
        public string ConfidenceScore { get; set; }

        public string ContextImagePath { get; set; }

        public string Id { get; set; }

        public string LprImagePath { get; set; }

        public int PlateLayoutId { get; set; }

        public int PlateNetId { get; set; }

        public string PlateNumber { get; set; }

        public string PlateStateOrCountry { get; set; }

        /// <summary>
        /// PlateXStart, PlateXEnd, PlateYStart and PlateYEnd together give the plate's box in pixel
        /// coordinates.
        /// </summary>
        public int PlateXEnd { get; set; }

        public int PlateXStart { get; set; }

        public int PlateYEnd { get; set; }

        public int PlateYStart { get; set; }

        public int Speed { get; set; }

        public DateTime TimeStamp { get; set; }

        public string VehicleType { get; set; }

        #endregion Properties
    }
}
