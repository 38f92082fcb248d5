/*
 * Single camera-side adapter that supplies camera images, vehicle records and plate reads, and
 * also listens for unit state changes. Initialize must receive a database adapter before use, and
 * the GNSS delta must be set before reads arrive. It exposes the context-image and tire-imaging
 * workflows. It reports camera connectivity through AllCamerasConnected and the camera orientation
 * that produced each read through ReadDoneByCameraOrientation. It is disposable, so its owner must
 * dispose it at shutdown.
 */
using System;
using System.Collections.Generic;
using Lantedor.QualaZo.Common.Communication;
using Lantedor.QualaZo.Common.Imaging;

namespace Lantedor.QualaZo.Patroller.Core.Communication.Adapters
{
    public interface IImmAdapter : IDisposable
        , ICameraImageProvider    // A class that implements the IImmAdapter supplies camera images
        , IVehicleProvider        // A class that implments the IImmAdapter provides vehicle data
        , ILicensePlateProvider   // A class that implements the IImmAdapter provides license place information
        , IUnitStateListener
    {
        #region Workflows

        /// <summary>
        /// Workflow for additional context images, exposed through the adapter so callers reach it
        /// without constructing it themselves.
        /// </summary>
        Workflows.AdditionalContextImagesWorkflow.AdditionalContextImagesWorkflow
            AdditionalContextImagesWorkflow
        { get; }

        Workflows.TireImagingWorkflow TireImagingWorkflow { get; }

        #endregion

        /// <summary>
        /// Returns a Vehicle object corresponding to the latest set of read and context images.
        /// </summary>
        Common.Entities.Vehicle Vehicle { get; }
        /// <summary>
        /// Two-level lookup of PlateReaderServiceCameraInfo by string keys; only the outer
        /// dictionary is a ThreadSafeDictionary, the inner ones are plain Dictionary instances.
        /// </summary>
        Common.Collection.ThreadSafeDictionary<string, Dictionary<string, Common.Services.GeneratedProxy.PlateReaderWCF.PlateReaderServiceCameraInfo>> CameraNameInfos { get; }

        /// <summary>
        /// Initializes the IMM Adapter
        /// </summary>
        void Initialize(Common.Data.IDatabaseAdapter databaseAdapter);

        /// <summary>
        /// Signaled when all cameras were connected or disconnected. True when all cameras are connected
        /// </summary>
        event Action<bool> AllCamerasConnected;

        /// <summary>
        /// ReadDoneByCameraOrientation
        /// </summary>
        event Action<Lantedor.Sharp.Hal.Gpio.CommandManager.CameraOrientationType> ReadDoneByCameraOrientation;

        /// <summary>
        /// The gnss delta need to be updated before any LP reads.
        /// </summary>
        void UpdateGnssDelta(TimeSpan newGnssDelta);
    }
}
