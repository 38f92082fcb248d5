using System;
using System.Collections.Generic;
using System.Drawing;
using QualaZo.LPR.Interface;
using Lantedor.QualaZo.Common.Entities;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// Holds the reference to the LPR plugin and is affected by the LPR version.
    /// </summary>
    public interface ILprAdapter : IDisposable
    {
        bool StorePlateInfo { get; set; }
        string PlateInfoPath { get; set; }

        /// <summary>
        /// MLPI-specific logic for Allocation Zone.
        /// A string with the plate reflectivity at the time of the read.
        /// </summary>
        string PlateReflectivity { get; }

        /// <summary>
        /// MLPI-specific logic for Plate Similarity (text, color, style, state/province)
        /// </summary>
        bool SeverePlateSimilarity { get; }

        /// <summary>
        /// OCR Engine supports a special character which is used to describe equivalence between multiple characters.
        /// eg: ambiguities between characters, O and 0 or I and 1.
        /// </summary>
        string[] AnsiOcrEquivalents { get; }

        
        /// <summary>
        /// Enables reading the state or province along with the plate text.
        /// </summary>
        bool StateProvinceReading { get; set; }
        /// <summary>
        /// Queue length the LPR engine suggests for pending results.
        /// </summary>
        int RecommendedResultQueueLength { get; }

        /// <summary>
        /// Starts a read on one camera image; the returned LprResult is then passed to EndLpr to
        /// complete it.
        /// </summary>
        LprResult BeginLpr(int lprCameraId, RawImage rawImage, LicensePlate licensePlate);
        bool EndLpr(LprResult lprResult);
        /// <summary>
        /// Returns the region of interest points together with the image size they refer to, so
        /// they can be scaled to other resolutions.
        /// </summary>
        List<Point> GetRegionOfInterestSettings(String lprCameraName, out int imageWidth, out int imageHeight);
        void SetRegionOfInterestSettings(String lprCameraName, Int32 lprCameraId, IEnumerable<Point> coordinates, Int32 imageWidth, Int32 imageHeight);
        
        void SetParkingApplication();
    }
}
