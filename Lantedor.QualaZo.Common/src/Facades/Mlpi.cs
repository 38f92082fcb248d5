using System;
using System.Collections.Generic;
using System.Linq;

namespace Lantedor.QualaZo.Common.Facades
{
    /// <summary>
    /// This class represents a map layer permission package (mlpi file) that is part of QualaZo LPR role.
    /// </summary>
    [Serializable]
    public sealed class Mlpi : ICloneable
    {
        private string m_name;

        /// <summary>
        /// Gets or sets the unique identity of the MLPI object.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the MLPI object.
        /// </summary>
        /// <exception cref="ArgumentException"/>
        public string Name
        {
            get
            {
                return m_name;
            }

            set
            {
                // Every Mlpi has a non-empty name, because both the constructor and any later
                // assignment throw on null or empty.
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentException("String cannot be null or empty");
                }

                m_name = value;
            }
        }

        /// <summary>
        /// Gets or sets collection of permissions.
        /// </summary>
        public List<MlpiLocation> Locations { get; set; }

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="name">The name of the new mlpi file.</param>
        public Mlpi(string name)
        {
            this.Name = name;
            Locations = new List<MlpiLocation>();
        }

        /// <see cref="ICloneable.Clone"/>
        public object Clone()
        {
            // The clone keeps the same Id, so the original and the copy are the same package.
            var mlpi = new Mlpi(Name){Id = Id};
            foreach (var child in Locations)
            {
                var location = child.Clone() as MlpiLocation;
                if (location == null) throw new Exception("Could not clone MlpiLocation");
                // Each cloned location is pointed back at the new parent. Without this it would
                // still refer to the original Mlpi.
                location.MlpiParent = mlpi;
                mlpi.Locations.Add(location);
            }

            return mlpi;
        }

        /// <see cref="Object.ToString"/>
        public override string ToString()
        {
            return m_name;
        }
    }

    /// <summary>
    /// This class represents one location of MLPI.
    /// </summary>
    [Serializable]
    public class MlpiLocation
    {
        #region Properties

        /// <summary>
        ///  A delimiter used to describe a clustered zone.
        /// </summary>
        public string Delimiter { get; set; }

        /// <summary>
        /// Reference to the parent MLPI object.
        /// </summary>
        public Mlpi MlpiParent { get; set; }

        /// <summary>
        /// The name of full cluster.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The id of zone or cluster.
        /// </summary>
        public Guid UniqueId { get; set; }

        /// <summary>
        /// The number of whitespaces between what make a distinction between zones and clusters zones.
        /// </summary>
        public int SpaceCount { get; set; }
        #endregion

        /// <summary>
        /// Basic constructor.
        /// </summary>
        public MlpiLocation()
        {
            Name = String.Empty;
            UniqueId = Guid.Empty;
            // The default delimiter is "/", so "A/B/C" splits into A, B and C.
            Delimiter = "/";
            SpaceCount = 0;
        }

        /// <summary>
        /// Split the full zone in parts of full cluster.
        /// </summary>
        /// <returns>List of strings, each representing the name of one part of the cluster.</returns>
        public List<string> GetChildren()
        {
            // Empty pieces are dropped, so "A//B/" gives ["A", "B"]. A null Name or Delimiter
            // throws here.
            return Name.Split(new[] { Delimiter }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <see cref="ICloneable.Clone"/>
        public object Clone()
        {
            
            var location = new MlpiLocation()
            {
                UniqueId = this.UniqueId,
                MlpiParent = this.MlpiParent,
                Name = this.Name,
                SpaceCount = this.SpaceCount,
                Delimiter = this.Delimiter,
            };

            return location;
        }
    }
}
