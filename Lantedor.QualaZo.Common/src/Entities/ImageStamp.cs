using System;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// Immutable struct containing a snapshot of a specific image
    /// The data is serializable (TimeStamp - dateTime) to be sent to the QualaZo
    /// Service
    /// IMPORTANT: Do not add any member that is not serializable to and from
    /// binary for QualaZoService
    /// </summary>
    public struct ImageStamp
    {
        #region Fields

        /// <summary>
        /// Index of the image.
        /// </summary>
        private readonly int? m_indexStamp;

        /// <summary>
        /// True if the index stamp is reliable.
        /// </summary>
        private readonly bool m_indexStampReliable;

        /// <summary>
        /// Snapshot constructed timestamp
        /// </summary>
        private DateTime m_timestamp;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets the index stamp, which can be null if the image has not been grabbed yet.
        /// </summary>
        public int? IndexStamp
        {
            get
            {
                return m_indexStamp;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the index stamp is reliable.
        /// </summary>
        public bool IndexStampReliable
        {
            get
            {
                return m_indexStampReliable;
            }
        }

        /// <summary>
        /// Gets a value which represents the moment when this ImageStamp was constructed
        /// Matches the HitImage timestamp that came from LPREngine
        /// </summary>
        public DateTime TimeStamp
        {
            get { return m_timestamp; }
            // Settable though the type is described as immutable; being a struct, setting it on a
            // copy does not change the original.
            set { m_timestamp = value; }
        }


        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStamp"/> struct.
        /// </summary>
        /// <param name="timeStamp">Time stamp</param>
        public ImageStamp(DateTime timeStamp)
        {
            m_timestamp = timeStamp;
            // Without an index the stamp is never reliable.
            m_indexStamp = null;
            m_indexStampReliable = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageStamp"/> struct.
        /// </summary>
        /// <param name="timeStamp">Timestamp of the image.</param>
        /// <param name="indexStamp">Index of the image.</param>
        /// <param name="indexStampReliable">True if the index stamp is reliable.</param>
        public ImageStamp(DateTime timeStamp, int indexStamp, bool indexStampReliable)
        {
            m_timestamp = timeStamp;
            m_indexStamp = indexStamp;
            m_indexStampReliable = indexStampReliable;
        }

        #endregion Constructors
    }
}
