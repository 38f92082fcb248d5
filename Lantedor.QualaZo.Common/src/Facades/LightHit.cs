using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lantedor.Mapping.Interface;
using LifeStatus = Lantedor.QualaZo.Common.LifeCycle.LifeStatus;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// Same as hit, but minimizes its resource footprint.
    /// </summary>
    /// <summary>
    /// Class represents a Light Hit. Contains information relevent to Hotlist, but not that all.
    /// </summary>
    public sealed class LightHit : Hit, IMapObject
    {
        /// <summary>
        /// This holds the read IDs in the same order as the reads of the source hit.
        /// </summary>
        private readonly List<Guid> m_readIds = new List<Guid>();

        #region Explicit interface implementation

        Guid IMapObject.Guid
        {
            get { return Id; }
        }

        Guid IMapObject.Type
        {
            // This fixed type ID identifies light hits as map objects. A new Guid is built on
            // every call, with the same value each time.
            get { return new Guid("{45DFA994-6813-4D18-AE75-C1089FADECF7}"); }
        }

        #endregion

        /// <summary>
        /// Latitude.
        /// </summary>
        public double Latitude { get; set; }

        /// <summary>
        /// Longitude.
        /// </summary>
        public double Longitude { get; set; }

        /// <summary>
        /// Additional data.
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Is the map object elements clusterable?
        /// </summary>
        public bool IsClusterable
        {
            // Light hits are always drawn one by one and never grouped into clusters.
            get { return false; }
        }

        /// <summary>
        /// The main read ID corresponds to the last read in the sequence.
        /// </summary>
        public Guid MainReadId { get; private set; }

        /// <summary>
        /// The ID of each read in sequence.
        /// </summary>
        public ReadOnlyCollection<Guid> ReadIds
        {
            // Each access wraps the internal list in a new read-only view, so callers cannot
            // change the ID list.
            get { return new ReadOnlyCollection<Guid>(m_readIds); }
        }

        /// <summary>
        /// Get type of the main read.
        /// </summary>
        public PatrollerReadType ReadType { get; private set; }

        /// <summary>
        /// Constructor from hit.
        /// </summary>
        /// <param name="hit">The hit.</param>
        public LightHit(Hit hit)
        {
            #region Hit specific properties

            Id = hit.Id;
            Type = hit.Type;
            UserAction = hit.UserAction;
            Timestamp = hit.Timestamp;
            Location = hit.Location;
            Metadatas = hit.Metadatas;
            CovertType = hit.CovertType;
            MatchPlate = hit.MatchPlate;
            HitColor = hit.HitColor;
            PlateState = hit.PlateState;
            RejectReason = hit.RejectReason;
            Category = hit.Category;
            AudioPath = hit.AudioPath;
            Priority = hit.Priority;
            HotlistName = hit.HotlistName;
            MultipleHit = hit.MultipleHit;
            HitCount = hit.HitCount;
            AcceptedHitCanEnforce = hit.AcceptedHitCanEnforce;
            AcceptedHitCanNotEnforce = hit.AcceptedHitCanNotEnforce;
            ProcessMessage = hit.ProcessMessage;
            TireImage1 = hit.TireImage1;
            TireImage2 = hit.TireImage2;

            #endregion

            #region Read specific properties

            // With no reads, MainReadId stays Guid.Empty and ReadType stays at its default value.
            if (hit.Reads.Count > 0)
            {
                // The main read ID and ReadType are both taken from the last read.
                MainReadId = hit.Reads[hit.Reads.Count - 1].Id;
                ReadType = hit.Reads[hit.Reads.Count - 1].ReadType;
            }

            var lightReads = new List<Read>(hit.Reads.Count);

            foreach (var read in hit.Reads)
            {
                m_readIds.Add(read.Id);

                // Images are cleared on the source read itself, not on a copy, so the Hit passed
                // in loses the images of its permanent reads.
                if (read.LifeStatus == LifeStatus.Permanent)
                {
                    read.ClearImages();
                }

                lightReads.Add(new LightRead(read));
            }

            // The full reads are replaced by light copies, which carry no hits of their own.
            this.Reads = lightReads;

            #endregion

            #region Location specific properties

            // Location is read from this instance after the copy above. If nothing has set it,
            // Latitude and Longitude stay at 0.
            if (Location != null)
            {
                Latitude = Location.Value.Latitude;
                Longitude = Location.Value.Longitude;
            }

            #endregion
        }

        /// <see cref="System.IEquatable&lt;T&gt;.Equals(T)"/>
        public bool Equals(LightHit other)
        {
            if (other == null)
            {
                return false;
            }

            // Two distinct instances are equal when their Ids match, and this agrees with
            // GetHashCode.
            if (!ReferenceEquals(this, other))
            {
                return other.Id.Equals(Id);
            }

            return true;
        }

        /// <see cref="System.Object.GetHashCode"/>
        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
