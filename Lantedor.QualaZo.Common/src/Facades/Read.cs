using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media;
using Lantedor.Geometry;
using Lantedor.Matcher;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.LifeCycle;
using UnitState = Lantedor.QualaZo.Common.Entities.UnitState;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// A plate read as shown to the user interface and to add-ins: the plate, when, where and by
    /// whom it was read, its images, the zone, polygon or permit it falls in, and its hits. Images
    /// set after it is shown (a shared read's, downloaded later) are told to whoever binds to it.
    /// </summary>
    public abstract class Read : ISupportAddress, INotifyPropertyChanged
    {
        private ImageSource m_plateImage;
        private ImageSource m_contextImage;

        protected Read(LifeTimeManager lifeTimeManager)
        {
            LifeTimeManager = lifeTimeManager ?? new LifeTimeManager();
            Hits = new List<Hit>();
        }

        public LifeTimeManager LifeTimeManager { get; private set; }

        public LifeStatus LifeStatus
        {
            get { return LifeTimeManager.LifeStatus; }
        }

        public Guid Id { get; protected set; }

        public DateTime Timestamp { get; protected set; }

        public string PlateNumber { get; protected set; }

        public string PlateState { get; protected set; }

        public string Address { get; protected set; }

        public Coordinate? Location { get; protected set; }

        public CameraOrientationType CameraOrientation { get; protected set; }

        public bool IsManualEntry { get; protected set; }

        public UnitState UnitState { get; protected set; }

        public IDictionary<string, string> Metadata { get; protected set; }

        public IDictionary<string, string> VideoAnalyticsMetadata { get; protected set; }

        public float PatrollerHeading { get; protected set; }

        public float PatrollerSpeed { get; protected set; }

        public int NumberOfViolation { get; protected set; }

        public Guid PermitGuid { get; protected set; }

        public string PermitName { get; protected set; }

        public string PolygonFullName { get; protected set; }

        public Guid PolygonGuid { get; protected set; }

        public PatrollerReadType ReadType { get; protected set; }

        public string UserName { get; protected set; }

        public Guid UserId { get; protected set; }

        public Color ZoneColorWPF { get; protected set; }

        public string ZoneFullname { get; protected set; }

        public Guid ZoneGuid { get; protected set; }

        public int? CurbSenseCityId { get; protected set; }

        public event PropertyChangedEventHandler PropertyChanged;

        public ImageSource PlateImage
        {
            get { return m_plateImage; }
            set
            {
                m_plateImage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(PlateImage)));
            }
        }

        public ImageSource ContextImage
        {
            get { return m_contextImage; }
            set
            {
                m_contextImage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ContextImage)));
            }
        }

        public ImageSource OverviewOrTireImage { get; protected set; }

        /// <summary>
        /// Edges of the plate in the context image, in pixels, when the read gives them.
        /// </summary>
        public int PlatePositionInContextImageLeft { get; protected set; }

        public int PlatePositionInContextImageTop { get; protected set; }

        public int PlatePositionInContextImageRight { get; protected set; }

        public int PlatePositionInContextImageBottom { get; protected set; }

        /// <summary>
        /// True when the read came from another unit through the read sharing ("hide_shared" metadata key).
        /// </summary>
        public bool IsSharedRead
        {
            get { return Metadata != null && Metadata.ContainsKey("hide_shared"); }
        }

        /// <summary>
        /// The first read of the same plate, when this read is a later sighting.
        /// </summary>
        public Read FirstSeen { get; protected set; }

        public List<Hit> Hits { get; protected set; }

        /// <summary>
        /// Hits of this read that are shown (not covert).
        /// </summary>
        public int NonCovertHitCount
        {
            get { return Hits == null ? 0 : Hits.Count(h => h.CovertType == CovertType.VISIBLE); }
        }

        /// <summary>
        /// Drops the images, to keep a read in memory without them.
        /// </summary>
        public void ClearImages()
        {
            PlateImage = null;
            ContextImage = null;
            OverviewOrTireImage = null;
        }
    }
}
