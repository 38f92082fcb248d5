using System;
using System.IO;
using Lantedor.QualaZo.Matching.Enumerations;
using Lantedor.QualaZo.Matching.IO;
using Lantedor.QualaZo.SecurityCenterProxy;

namespace Lantedor.QualaZo.Matching.Entities
{
    /// <summary>
    /// Provides the context for a plate list update.
    /// </summary>
    public sealed class UpdateContext
    {
        #region Properties

        /// <summary>
        /// Gets the current state of the plate list.
        /// </summary>
        public PlateList CurrentPlateList { get; private set; }

        /// <summary>
        /// Gets or sets the data provider used to obtain external component data such as captured images.
        /// </summary>
        public IPlateListDataProvider DataProvider { get; set; }

        /// <summary>
        /// Gets a value indicating whether the local text parser differs from the one from the server.
        /// </summary>
        public bool HasTextParserChanged
        {
            get
            {
                // Absent schemas never report a change: a missing local schema, as on a first
                // download, or a missing latest schema both return false.
                if (ReferenceEquals(LocalSchema, LatestSchema))
                {
                    return false;
                }

                if (LocalSchema == null || LatestSchema == null)
                {
                    return false;
                }

                var comparer = new TextParserEqualityComparer();
                // Only the text parsers are compared; other schema differences do not count as a
                // change.
                return !comparer.Equals(LocalSchema.TextParser, LatestSchema.TextParser);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the update does not require a download.
        /// </summary>
        public bool IsLocalUpdate { get; private set; }

        /// <summary>
        /// Gets or sets the new properties of the plate list taken from the role properties.
        /// </summary>
        public PlateListSchema LatestSchema { get; set; }

        /// <summary>
        /// Gets the new version of the plate list taken from the server.
        /// </summary>
        public PlateListVersion LatestVersion { get; private set; }

        /// <summary>
        /// Gets or sets the current properties of the plate list. May be null if this is the first download.
        /// </summary>
        public PlateListSchema LocalSchema { get; set; }

        /// <summary>
        /// Gets or sets the plate list source provider.
        /// </summary>
        public IPlateListProvider PlateListProvider { get; set; }

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateContext"/> class.
        /// </summary>
        public UpdateContext(PlateList plateList, PlateListVersion latestVersion, bool isLocalUpdate)
        {
            if (plateList == null)
                throw new ArgumentNullException("plateList", "The PlateList instance can't be null");

            if (latestVersion == null)
                throw new ArgumentNullException("latestVersion", "The PlateListInfo instance can't be null");

            // The context must describe one list: the current list and the latest version must
            // carry the same id.
            if (latestVersion.Id != plateList.Version.Id)
                throw new ArgumentException("The PlateList instance and the PlateListInfo's do not match: their ids are different.");

            CurrentPlateList = plateList;
            LatestVersion = latestVersion;
            IsLocalUpdate = isLocalUpdate;
        }

        /// <summary>
        /// Loads the local list properties, or null if they do not exist.
        /// </summary>
        /// <param name="plateListVersion">The plate list version.</param>
        /// <returns>The local plate list properties instance.</returns>
        public PlateListSchema LoadLocalSchema(PlateListVersion plateListVersion)
        {
            var propertiesPath = LocalFilePathBuilder.BuildPlateListSchemaFilePath(plateListVersion);
            // A missing schema file yields null rather than an error, matching a list never
            // downloaded before.
            if (!File.Exists(propertiesPath))
            {
                return null;
            }

            var settings = File.ReadAllText(propertiesPath);
            return PlateListSchema.Build(plateListVersion, settings);
        }
    }
}
