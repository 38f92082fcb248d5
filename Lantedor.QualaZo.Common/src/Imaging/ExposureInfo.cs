using System;

namespace Lantedor.QualaZo.Common.Imaging
{
    /// <summary>
    /// <see cref="ExposureInfo"/> encapsulates information on how exposures are used to attempt license plate detection algorithms.
    /// The class members are initialized to their default values.  In practice, they are configured via an appropriate constructor,
    /// setting each of the readonly properties accordingly.
    /// </summary>
    [Serializable]
    public class ExposureInfo
    {
        /// <summary>
        /// Controls how the multi-exposure sequence is progressed through.
        /// </summary>
        private enum ExposureProgressionType
        {
            Exponential = 0,
        }

        private readonly ExposureProgressionType m_exposureProgression;
        private readonly int m_numFramesWithoutRead = 20;
        private readonly int m_maxGoodForegroundThreshold;
        private readonly int m_minPlateBackgroundThreshold;

        /// <summary>
        /// Gets whether to use auto-exposure, or fixed exposure sequences.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public bool UseAutoExposure { get; private set; }

        /// <summary>
        /// Gets the number of frames to use in auto-exposure mode.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int AutoExposureNumFrames { get; private set; }

        /// <summary>
        /// Gets the exposure values (as non-normalized values) that might be used.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public double[] Exposures { get; private set; }

        /// <summary>
        /// Gets the minimum exposure that could be used.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public double MinExposure { get; private set; }

        /// <summary>
        /// Gets the maximum exposure that could be used.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public double MaxExposure { get; private set; }

        /// <summary>
        /// Gets the number of exposures in the exposure sequence.
        /// This value is set when the <see cref="ExposureInfo"/> instance is constructed.
        /// </summary>
        public int NumExposures { get; private set; }

        /// <summary>
        /// Gets the minimum exposure index that can be used during auto-exposure.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int MinAutoExposureIndex { get; private set; }

        /// <summary>
        /// Gets the maximum exposure index that can be used during auto-exposure.
        /// This value is set when the <see cref="ExposureInfo"/> instance is constructed.
        /// </summary>
        public int MaxAutoExposureIndex { get; private set; }

        /// <summary>
        /// Gets the exposure index that is considered to be a good one for standard plate recognition.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int GoodExposureIndex { get; private set; }

        /// <summary>
        /// Gets the indices into <see cref="Exposures"/> of those exposures
        /// which should be use to form a fixed sequence.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int[] FixedSequenceExposureIndices { get; private set; }

        /// <summary>
        /// Gets the minimum range threshold that is allowed for use in determining constant background
        /// limits for an auto-exposure range.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int MinAutoExposureThreshold { get; private set; }

        /// <summary>
        /// Gets the maximum range threshold that is allowed for use in determining constant background
        /// limits for an auto-exposure range.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int MaxAutoExposureThreshold { get; private set; }

        /// <summary>
        /// Gets the threshold defining what size of range of values is considered to be bright.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int GlobalBrightThreshold { get; private set; }

        /// <summary>
        /// Gets the threshold defining what size of range of values is considered to be dark.
        /// This value is set when the <see cref="ExposureInfo"/> instance
        /// is constructed.
        /// </summary>
        public int GlobalDarkThreshold { get; private set; }

        /// <summary>
        /// Gets the number of frames without a read to wait before casting results.
        /// </summary>
        public int NumFramesWithoutRead
        {
            get { return m_numFramesWithoutRead; }
        }

        /// <summary>
        /// Gets the minimum plate background threshold that must be present
        /// in a plate mask runlength to deem it a true plate (used with varying IRs)
        /// </summary>
        public int MinPlateBackgroundThreshold
        {
            get { return m_minPlateBackgroundThreshold; }
        }

        /// <summary>
        /// Gets the exposure threshold to consider only those bad exposures with bad contrast.
        /// </summary>
        public int MaxBadContrast { get; private set; }

        /// <summary>
        /// Gets the exposure threshold for a good contrast ratio.
        /// </summary>
        public double MinGoodContrastRatio { get; private set; }

        /// <summary>
        /// Gets the forground threshold to be considered bright.
        /// </summary>
        public int BrightBadForegroundThreshold { get; private set; }

        /// <summary>
        ///  Gets the background threshold to be considered bright.
        /// </summary>
        public int BrightBadBackgroundThreshold { get; private set; }

        /// <summary>
        /// Gets the foreground threshold for a good exposure.
        /// </summary>
        public int MaxGoodForegroundThreshold
        {
            get { return m_maxGoodForegroundThreshold; }
        }

        /// <summary>
        /// Gets the minimum background threshold for a good exposure.
        /// </summary>
        public int MinGoodBackgroundThreshold { get; private set; }

        /// <summary>
        /// Gets the gain level.
        /// </summary>
        public int Gain
        {
            get { return m_gain; }
            protected set { m_gain = value; }
        }

        /// <summary>Initializes a new instance of the <see cref="ExposureInfo"/> class.</summary>
        public ExposureInfo()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="ExposureInfo"/> class based on the exposure information of another (copy constructor).</summary>
        /// <param name="exposureInfo">The other exposure info object from which to copy the Camera's exposure progression</param>
        public ExposureInfo(ExposureInfo exposureInfo)
        {
            UseAutoExposure = exposureInfo.UseAutoExposure;
            AutoExposureNumFrames = exposureInfo.AutoExposureNumFrames;
            Exposures = exposureInfo.Exposures == null ? null : (double[]) exposureInfo.Exposures.Clone();
            MinExposure = exposureInfo.MinExposure;
            MaxExposure = exposureInfo.MaxExposure;
            NumExposures = exposureInfo.NumExposures;
            m_exposureProgression = exposureInfo.m_exposureProgression;
            MinAutoExposureIndex = exposureInfo.MinAutoExposureIndex;
            MaxAutoExposureIndex = exposureInfo.MaxAutoExposureIndex;
            GoodExposureIndex = exposureInfo.GoodExposureIndex;
            FixedSequenceExposureIndices = exposureInfo.FixedSequenceExposureIndices; //Note we are not allocating the new array for indices into the parent object
                                                                                          // since it is read only and will not be modified
            MinAutoExposureThreshold = exposureInfo.MinAutoExposureThreshold;
            MaxAutoExposureThreshold = exposureInfo.MaxAutoExposureThreshold;
            GlobalBrightThreshold = exposureInfo.GlobalBrightThreshold;
            GlobalDarkThreshold = exposureInfo.GlobalDarkThreshold;
            m_numFramesWithoutRead = exposureInfo.NumFramesWithoutRead;
	        m_minPlateBackgroundThreshold = exposureInfo.MinPlateBackgroundThreshold;
            MaxBadContrast = exposureInfo.MaxBadContrast;
            MinGoodContrastRatio = exposureInfo.MinGoodContrastRatio;
            BrightBadForegroundThreshold = exposureInfo.BrightBadForegroundThreshold;
            BrightBadBackgroundThreshold = exposureInfo.BrightBadBackgroundThreshold;
            m_maxGoodForegroundThreshold = exposureInfo.MaxGoodForegroundThreshold;
            MinGoodBackgroundThreshold = exposureInfo.MinGoodBackgroundThreshold;
            m_gain = exposureInfo.Gain;
        }

        private int m_gain;
    }
}
