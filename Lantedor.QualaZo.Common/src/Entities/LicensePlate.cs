using System;
using System.Threading;
using System.Xml.Serialization;
using QualaZo.LPR.Interface;
using Lantedor.QualaZo.Common.Configuration;
using Lantedor.QualaZo.Common.Geometry;

namespace Lantedor.QualaZo.Common.Entities
{
    /// <summary>
    /// License plate read used by lpr engine
    /// </summary>
    public class LicensePlate : PlateInfo
    {
        /// <summary>
        /// Current version
        /// </summary>
        private static readonly Version Version = Product.Version;

        /// <summary>
        /// Incremented only through Interlocked, so ids stay distinct across threads; after
        /// int.MaxValue it wraps to negative values.
        /// </summary>
        private static int s_uniqueId;

        /// <summary>
        /// True while the processor is waiting for the Context Image. Otherwise false.
        /// </summary>
        public bool IsWaitingForContextImage;

        /// <summary>
        /// Rectangle in the context image that matches the lpr image.
        /// </summary>
        [XmlIgnore]
        public Rectangle2D ContextBoundary { get; set; }

        /// <summary>
        /// Camera that generates the context image associated to this plate.
        /// </summary>
        public string ContextCameraName { get; set; }

        /// <summary>
        /// Starts as an empty image so Copy can be called on it without a null check.
        /// </summary>
        private RawImage m_contextImage = new RawImage();
        /// <summary>
        /// Image view of the whole scene when lpr image was captured.
        /// </summary>
        public RawImage ContextImage
        {
            get
            {
                return m_contextImage;
            }
            set
            {
                m_contextImage = value;
            }
        }

        /// <summary>
        /// Indicates if the context image was associated using a reliable hint.
        /// </summary>
        public bool ContextImageAssociationReliable { get; set; }

        /// <summary>
        /// Exposure index of the image from which the plate was acquired. Used for synchronizing a plate with the other plate reads.
        /// </summary>
        public int ExposureIndex { get; set; }

        /// <summary>
        /// Guid of the plate.
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// Gray level average.
        /// </summary>
        public float ImageAverageGray { get; private set; }

        /// <summary>
        /// Zero based index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Indicates if that instance has the highest confidence.
        /// </summary>
        public bool IsBestPlate { get; set; }

        /// <summary>
        /// Geographical latitude in Y Axis.
        /// </summary>
        public double LatitudeY { get; set; }

        /// <summary>
        /// Geographical longitude in X Axis.
        /// </summary>
        public double LongitudeX { get; set; }

        /// <summary>
        /// Camera that generated this license plate.
        /// </summary>
        public string LprCameraName { get; set; }

        private RawImage m_lprImage = new RawImage();
        /// <summary>
        /// Image view of plate.
        /// </summary>
        public RawImage LprImage
        {
            get
            {
                return m_lprImage;
            }
            set
            {
                m_lprImage = value;
            }
        }

        /// <summary>
        /// Same as NoNonCharacterRead but with a different name for consistency in QualaZoConfig
        /// </summary>
        public string LprRead
        {
            get { return NoNonCharacterRead; }
            // Asymmetric on purpose of the base class: the setter stores the raw read, while the
            // getter returns NoNonCharacterRead, so a value written here may not read back
            // unchanged.
            set { Read = value; }
        }

        private RawImage m_lprSubImage = new RawImage();
        /// <summary>
        /// Image view of plate without surrounding.
        /// </summary>
        public RawImage LprSubImage
        {
            get
            {
                return m_lprSubImage;
            }
            set
            {
                m_lprSubImage = value;
            }
        }

        /// <summary>
        /// Url associated to that plate.
        /// </summary>
        public string SourceUrl { get; set; }

        /// <summary>
        /// Current version.
        /// </summary>
        protected override Version CurrentVersion
        {
            get
            {
                return Version;
            }
        }

        /// <summary>
        /// Get a unique id.
        /// </summary>
        public int UniqueId { get; private set; }

        /// <summary>
        /// Usage tag
        /// </summary>
        public int UsageTag { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LicensePlate(string cameraName, string contextCameraName)
        {
            // Every instance, including copies, gets a fresh UniqueId; Guid is what a copy shares
            // with its source.
            AssignUniqueId();
            LprCameraName = cameraName;
            ContextCameraName = contextCameraName;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public LicensePlate(string cameraName, string contextCameraName, string lprRead, string sourceUrl, RawImage lprImage, RawImage lprSubImage, RawImage contextImage)
            : this(cameraName, contextCameraName)
        {
            LprRead = lprRead;
            SourceUrl = sourceUrl;
            Guid = Guid.NewGuid();
            // Copies into the instance's own images instead of keeping the caller's references.
            m_lprImage.Copy(lprImage);
            m_lprSubImage.Copy(lprSubImage);

            // The two fields are distinct new objects at this point, so this branch always copies
            // the context image.
            if (m_lprImage != m_contextImage)
                m_contextImage.Copy(contextImage);
            else
                m_contextImage = m_lprImage;
        }

        /// <summary>
        /// The store flags let a copy skip heavy images; a skipped image keeps the empty instance
        /// created by the field initializer.
        /// </summary>
        public LicensePlate(LicensePlate licensePlate, bool storeLprImage, bool storeSubImage, bool storeContextImage)
            : base(licensePlate)
        {
            AssignUniqueId();
            CopyExtra(licensePlate, storeLprImage, storeSubImage, storeContextImage);
        }

        /// <summary>
        /// Private constructor for cloning operations
        /// </summary>
        private LicensePlate(LicensePlate licensePlate)
            : base(licensePlate)
        {
            AssignUniqueId();
            CopyExtra(licensePlate, true, true, true);
        }

        /// <summary>
        /// Get a copy with all image.
        /// </summary>
        public override PlateInfo Clone()
        {
            return new LicensePlate(this);
        }

        /// <summary>
        /// Copy from one plate to another
        /// </summary>
        /// <param name="licensePlate">Source license plate</param>
        public override void Copy(PlateInfo licensePlate)
        {
            base.Copy(licensePlate);
            // A source that is not a LicensePlate gives null here, and CopyExtra then throws on
            // its first member access.
            var plate = licensePlate as LicensePlate;
            CopyExtra(plate, true, true, true);
        }

        /// <summary>
        /// Copy from one plate to another
        /// </summary>
        /// <param name="licensePlate">Source license plate</param>
        /// <param name="storeLprImage">Should copy the LPR image</param>
        /// <param name="storeSubImage">Should copy the Sub image</param>
        /// <param name="storeContextImage">Should copy the Context image</param>
        public void Copy(LicensePlate licensePlate, bool storeLprImage, bool storeSubImage, bool storeContextImage)
        {
            base.Copy(licensePlate);
            CopyExtra(licensePlate, storeLprImage, storeSubImage, storeContextImage);
        }

        /// <summary>
        /// Copy only the provided LPR image, and keep the current data
        /// </summary>
        public void UpdateLprImage(RawImage rawImage)
        {
            // Stores the reference without copying, so the caller's image is shared; if the
            // context image was aliased to the old LPR image it stays on the old one.
            m_lprImage = rawImage;
        }

        /// <summary>
        /// Copy extra member from one plate to another.
        /// </summary>
        /// <param name="plate">Plate where we want to copy from.</param>
        /// <param name="storeLprImage">Indicate of we should copy the LPR image.</param>
        /// <param name="storeSubImage">Indicate of we should copy the Sub image.</param>
        /// <param name="storeContextImage">Indicate of we should copy the Context image.</param>
        private void CopyExtra(LicensePlate plate, bool storeLprImage, bool storeSubImage, bool storeContextImage)
        {
            Guid = plate.Guid;
            IsBestPlate = plate.IsBestPlate;
            LprCameraName = plate.LprCameraName;
            ContextCameraName = plate.ContextCameraName;
            SourceUrl = plate.SourceUrl;
            // Assigned only here, so ImageAverageGray is zero unless copied from another plate.
            ImageAverageGray = plate.ImageAverageGray;
            ContextBoundary = plate.ContextBoundary;
            LongitudeX = plate.LongitudeX;
            LatitudeY = plate.LatitudeY;
            Index = plate.Index;
            ContextImageAssociationReliable = plate.ContextImageAssociationReliable;

            if (storeLprImage)
                m_lprImage.Copy(plate.m_lprImage);

            if (storeSubImage)
                m_lprSubImage.Copy(plate.m_lprSubImage);

            if (storeContextImage)
            {
                // When the source shares one image for LPR and context, the copy shares its own
                // LPR image the same way instead of holding a second copy; with storeLprImage
                // false that shared image is the empty one.
                if (plate.m_lprImage != plate.m_contextImage)
                {
                    if (m_contextImage == m_lprImage)
                        m_contextImage = new RawImage();
                    m_contextImage.Copy(plate.m_contextImage);
                }
                else
                    m_contextImage = m_lprImage;
            }
        }

        /// <summary>
        /// Assign a unique identifier to the license plate. Thread safe.
        /// </summary>
        private void AssignUniqueId()
        {
            // Also called by the cloning constructors, so a clone never keeps the source's
            // UniqueId.
            UniqueId = Interlocked.Increment(ref s_uniqueId);
        }
    }
}
