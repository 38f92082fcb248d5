namespace Lantedor.QualaZo.Common.Facades
{
    using System;
    using System.Windows.Media;
    using Lantedor.QualaZo.Common.Geolocation;
    using Lantedor.QualaZo.Common.Services.GeneratedProxy;

    /// <summary>
    /// Provides access to read data as well as LPR, overview and tire images.
    /// </summary>
    public sealed class PlateRead
    {
        #region Public Properties

        /// <summary>
        /// Attributes associated to this read.
        /// </summary>
        public string AttributesXml { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the context image.
        /// </summary>
        /// <value>The wpf bitmap source for the context image.</value>
        public ImageSource ContextImage { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the context image at full resolution.
        /// </summary>
        /// <value>The wpf bitmap source for the context image.</value>
        public ImageSource ContextImageFull { get; set; }

        /// <summary>
        /// Gets the unique identifier of the unit that captured this read.
        /// </summary>
        public Guid DeviceId { get; set; }

        /// <summary>
        /// Gets the calculated heading of the LPR unit / vehicle at the time of the plate read.
        /// </summary>
        public double Heading { get; set; }

        /// <summary>
        /// Gets the hit type for the plate, if the plate wasn't a hit, value will be <see cref="HitType.Unknown"/>.
        /// </summary>
        public HitType? HitType { get; set; }

        /// <summary>
        /// Gets the unique identifier for this read.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Gets whether this read is protected from deletion.
        /// </summary>
        public bool IsProtected { get; set; }

        /// <summary>
        /// Gets the position where the plate read was captured.
        /// </summary>
        public Location Location { get; set; }

        /// <summary>
        /// Gets the unique identifier of the lot/zone where the read was captured.
        /// </summary>
        public Guid LotId { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the image containing the vehicle's plate.
        /// </summary>
        /// <value>The Wpf bitmap source for the LPR image.</value>
        public ImageSource LprImage { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the image containing the vehicle's plate at full resolution.
        /// </summary>
        /// <value>The Wpf bitmap source for the LPR image.</value>
        public ImageSource LprImageFull { get; set; }

        /// <summary>
        /// Gets a value indicating if this read was created manually (no vehicle passed the camera,
        /// read was created manually by an enforcement agent).
        /// </summary>
        public bool ManualRead { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the either the overview or the tire image that was associated to this read.
        /// </summary>
        public ImageSource OverviewOrTireImage { get; set; }

        /// <summary>
        /// Gets the wpf bitmap source for the either the overview or the tire image that was associated to this read at full resolution.
        /// </summary>
        public ImageSource OverviewOrTireImageFull { get; set; }

        /// <summary>
        /// Gets the unique identifier of the unit that captured this read.
        /// If the read doesn't originate from a go-box or a patroller, it will be set to <see cref="Guid.Empty"/>.
        /// </summary>
        public Guid PatrollerId { get; set; }

        /// <summary>
        /// Gets the unique identifier of the permit that matched this plate if this read is a permit read.
        /// </summary>
        public Guid PermitCategoryId { get; set; }

        /// <summary>
        /// Gets the number of the licence plate.
        /// </summary>
        public Plate Plate { get; set; }

        /// <summary>
        /// Gets the unique identifier of the rule that managed this read.
        /// </summary>
        public Guid RuleId { get; set; }

        /// <summary>
        /// Gets the unique identifier of the camera that took the original plate picture.
        /// </summary>
        public Guid SourceId { get; set; }

        /// <summary>
        /// Gets the speed of the unit when this plate was captured.
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// Gets the name of the cross street at the patroller's current location if one could be found, otherwise empty.
        /// </summary>
        public string StreetFrom { get; set; }

        /// <summary>
        /// Gets the name of the cross street at a location one meter behind the patroller if a location
        /// one meter behind could be extrapolated and a cross street could be found, otherwise empty.
        /// </summary>
        public string StreetTo { get; set; }

        /// <summary>
        /// Gets the date time of creation for the read.
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Unit identifier of the LPR installation. (Panel ID for fixed, MRID or MobileID for mobile).
        /// </summary>
        public Guid UnitId { get; set; }

        /// <summary>
        /// Gets the unique identifier of the user that captured this read.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Gets the plate's watermark state.
        /// </summary>
        public WatermarkState Watermark { get; set; }

        /// <summary>
        /// Gets the unique identifier of the lot/zone where the read was captured.
        /// </summary>
        public Guid ZoneId { get; set; }

        #endregion Public Properties
    }
}
