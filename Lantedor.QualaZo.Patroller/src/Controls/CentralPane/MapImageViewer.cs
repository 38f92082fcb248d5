/*
 * Shows either a map or a zoomable context image in one presenter, picked by the workspace's
 * fullscreen flag, and keeps the map in step with a patrol context: displayed reads and hits, the
 * selected item, the vehicle position, overtime timestamps and zone polygons. Initialize must run
 * once the DataContext is set; it subscribes to workspace, patroller and context changes and
 * creates the bindings, and the workspace's Initialized event later builds the map engine or turns
 * mapping off. Reads and hits come in through dependency properties bound to context collections,
 * their ids are tracked for bulk removal, and items that arrive before the service and map are
 * ready are queued and replayed when the engine reports Ready. Engine view changes are throttled
 * into background map queries whose results are added on the dispatcher, as are most patroller
 * events. Dispose undoes the subscriptions and releases the map, engine, image and zone layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Threading;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Core.Positioning;
using Lantedor.QualaZo.Patroller.Mapping;
using Lantedor.QualaZo.Patroller.Module.Maps;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.QualaZo.Patroller.Module;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Resource.Strings.Configuration;
using Lantedor.QualaZo.Cloud.Infrastructure;
using Lantedor.Geometry;
using Lantedor.Mapping;
using Lantedor.Mapping.Interface;
using Lantedor.Mapping.Interface.Layers;
using Lantedor.Mapping.Layers;
using Lantedor.Mapping.MapVisuals;
using Lantedor.Windows.Controls.Zoom;
using Lantedor.Windows.Data;
using Lantedor.Windows.Data.Converters;
using Lantedor.Windows.Data.Diagnostics;
using Lantedor.Workspace;
using Lantedor.Workspace.Options;
using Timer = System.Windows.Threading.DispatcherTimer;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Defines the map view.
    /// </summary>
    public partial class MapImageViewer : UserControl, IDisposable
    {
        #region Public interface

        /// <summary>
        /// Identifies the <see cref="DisplayedHits"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayedHitsProperty = DependencyProperty.Register(
            nameof(DisplayedHits),
            typeof(IEnumerable),
            typeof(MapImageViewer),
            new PropertyMetadata(default(IEnumerable), OnPropertyDisplayedHitsChanged));

        /// <summary>
        /// Identifies the <see cref="DisplayedReads"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayedReadsProperty = DependencyProperty.Register(
            nameof(DisplayedReads),
            typeof(IList<Guid>),
            typeof(MapImageViewer),
            new PropertyMetadata(default(IList<Guid>), OnPropertyDisplayedReadsChanged));

        /// <summary>
        /// Identifies the <see cref="IsLive"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IsLiveProperty = DependencyProperty.Register(
            nameof(IsLive),
            typeof(bool),
            typeof(MapImageViewer),
            new PropertyMetadata(default(bool), OnPropertyIsLiveChanged));

        /// <summary>
        /// Identifies the <see cref="LocationDisplayType"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LocationDisplayTypeProperty = DependencyProperty.Register(
            nameof(LocationDisplayType),
            typeof(LocationDisplayType),
            typeof(MapImageViewer),
            new PropertyMetadata(default(LocationDisplayType), OnPropertyLocationDisplayChanged));

        /// <summary>
        /// Identifies the <see cref="ShowDueReads"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ShowDueReadsProperty = DependencyProperty.Register(
            nameof(ShowDueReads),
            typeof(bool),
            typeof(MapImageViewer),
            new PropertyMetadata(default(bool), OnPropertyShowDueReadsChanged));

        /// <summary>
        /// Identifies the <see cref="UsingGeodecoding"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UsingGeodecodingProperty = DependencyProperty.Register(
            nameof(UsingGeodecoding),
            typeof(bool),
            typeof(MapImageViewer),
            new PropertyMetadata(default(bool)));

        /// <summary>
        /// Gets or sets the hits displayed on the map.
        /// </summary>
        public IEnumerable DisplayedHits
        {
            // The value is whatever the binding to the context's DisplayedHits supplies; items may
            // be Guids or LightHit objects, as AddHitOnMap accepts both.
            get { return (IEnumerable)GetValue(DisplayedHitsProperty); }
            set { SetValue(DisplayedHitsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the reads displayed on the map.
        /// </summary>
        public IList<Guid> DisplayedReads
        {
            // Holds read ids; the change callback rebuilds the read markers and then the hit
            // markers.
            get { return (IList<Guid>)GetValue(DisplayedReadsProperty); }
            set { SetValue(DisplayedReadsProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the view is live.
        /// </summary>
        public bool IsLive
        {
            // Bound one way from the context's IsLive in RefreshBindings, so the context owns the
            // value and this control only reacts to it.
            get { return (bool)GetValue(IsLiveProperty); }
            set { SetValue(IsLiveProperty, value); }
        }

        /// <summary>
        /// Gets or sets how the location is displayed.
        /// </summary>
        public LocationDisplayType LocationDisplayType
        {
            // Setting this runs OnPropertyLocationDisplayChanged, which can write the new value
            // back to the user settings.
            get { return (LocationDisplayType)GetValue(LocationDisplayTypeProperty); }
            set { SetValue(LocationDisplayTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether due reads are shown.
        /// </summary>
        public bool ShowDueReads
        {
            // Bound one way from the context; while true, hits are left off the map and vehicle
            // tracking is forced on.
            get { return (bool)GetValue(ShowDueReadsProperty); }
            set { SetValue(ShowDueReadsProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether geodecoding is used.
        /// </summary>
        public bool UsingGeodecoding
        {
            // Has no change callback; it only gates whether LocationDisplayType changes are saved
            // to the user settings.
            get { return (bool)GetValue(UsingGeodecodingProperty); }
            set { SetValue(UsingGeodecodingProperty, value); }
        }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        public IPatrollerWorkspace Workspace
        {
            // Null until Initialize runs; most handlers read Workspace without a null check, so
            // they rely on Initialize having been called first.
            get;
            private set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes the static members of the <see cref="MapImageViewer"/> class.
        /// </summary>
        static MapImageViewer()
        {
            // Default offset handed to every MapControl, kept when the current configuration is
            // not a UI configuration.
            RepositionOffset = 25;
            var uiConfiguration = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;
            if (uiConfiguration != null)
            {
                // A UI configuration overrides the default, and because this runs once per type,
                // all instances share the value read here.
                RepositionOffset = uiConfiguration.Mapping.RepositionOffset;
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="MapImageViewer"/> class.
        /// </summary>
        public MapImageViewer()
        {
            // The XAML parts such as the presenter, viewbox container and address text block must
            // exist before the map and image are built below.
            InitializeComponent();

            // The map control is built in code rather than XAML, with a minimum size of 200 by 150
            // and the shared reposition offset.
            m_map = new MapControl
            {
                MinWidth = 200,
                MinHeight = 150,
                RepositionOffset = RepositionOffset
            };
            // The map's selection and tracking events are hooked up at once, so user interaction
            // works even before Initialize.
            SubscribeMap();

            m_map.IsVehicleAnimated = false;

            // The context image gets the same minimum size as the map, since both are swapped into
            // the same presenter.
            m_contextImage = new ZoomableImage
            {
                MinWidth = 200,
                MinHeight = 150
            };
            SubscribeContextImage();
        }

        /// <summary>
        /// Releases unmanaged and managed resources.
        /// </summary>
        public void Dispose()
        {
            // Set first so any engine view change arriving during teardown is ignored by
            // InvalidateMapObjects instead of starting a query.
            m_disposed = true;
            // Handlers are removed from the current DataContext, so they match the ones added in
            // Initialize only if the DataContext has not been replaced since.
            var desc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.DisplayedReadProperty, typeof(PatrollerContext));
            if (desc != null)
            {
                desc.RemoveValueChanged(DataContext, OnDisplayedReadChanged);
            }

            var isMapFullscreenDesc = DependencyPropertyDescriptor.FromName("IsMapFullscreen", typeof(Workspace), GetType());
            isMapFullscreenDesc?.RemoveValueChanged(Workspace, OnIsMapFullscreenChanged);

            var selectedReadIdDesc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.SelectedReadIdProperty, typeof(PatrollerContext));
            if (selectedReadIdDesc != null)
            {
                selectedReadIdDesc.RemoveValueChanged(DataContext, OnSelectedReadIdChanged);
            }

            var selectedHitIdDesc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.SelectedHitIdProperty, typeof(PatrollerContext));
            if (selectedHitIdDesc != null)
            {
                selectedHitIdDesc.RemoveValueChanged(DataContext, OnSelectedHitIdChanged);
            }

            // Events are removed before each object is disposed, so no handler of this control
            // runs against a disposed map, engine or image.
            UnsubscribeMap();
            UnsubscribeMapEngine();
            UnsubscribeContextImage();
            if (m_contextImage != null)
            {
                m_contextImage.Dispose();
                m_contextImage = null;
            }

            UnsubscribeWorkspace();
            // The engine is disposed through IDisposable and its reference cleared, so later
            // handlers see null and skip engine work.
            if (m_mapEngine != null)
            {
                ((IDisposable)m_mapEngine).Dispose();
                m_mapEngine = null;
            }

            if (m_map != null)
            {
                m_map.Dispose();
                m_map = null;
            }

            // The zone layer exists only when the parking lot overlay was turned on, hence the
            // null check.
            if (m_zoneLayer != null)
            {
                m_zoneLayer.Dispose();
                m_zoneLayer = null;
            }
        }
        #endregion


        #region properties
        /// <summary>
        /// Read by the static constructor from configuration, with 25 as the fallback.
        /// </summary>
        private static readonly int RepositionOffset;

        /// <summary>
        /// Cap handed to the route layer when it is created in LoadMapControlOptions.
        /// </summary>
        private const int MaximumSegmentsCount = 1000;
        #endregion

        #region Events

        /// <summary>
        /// Called when the <see cref="DisplayedHits"/> property changes.
        /// </summary>
        private static void OnPropertyDisplayedHitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A sender of another type is ignored.
            var ctl = d as MapImageViewer;
            if (ctl != null)
            {
                // The old collection is detached before the rebuild and the new one attached after
                // it, so a change raised mid-rebuild is not applied twice and the old list no
                // longer drives this control.
                ctl.UnsubscribeHitsCollection(e.OldValue as INotifyCollectionChanged);
                ctl.OnDisplayedHitsChanged();
                ctl.SubscribeHitsCollection(e.NewValue as INotifyCollectionChanged);
            }
        }

        /// <summary>
        /// Called when the <see cref="DisplayedReads"/> property changes.
        /// </summary>
        private static void OnPropertyDisplayedReadsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same detach, rebuild and attach order as for hits, here for the read id collection.
            var ctl = d as MapImageViewer;
            if (ctl != null)
            {
                ctl.UnsubscribeReadsCollection(e.OldValue as INotifyCollectionChanged);
                ctl.OnDisplayedReadsChanged();
                ctl.SubscribeReadsCollection(e.NewValue as INotifyCollectionChanged);
            }
        }

        /// <summary>
        /// Called when the <see cref="IsLive"/> property changes.
        /// </summary>
        private static void OnPropertyIsLiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The static callback only forwards to the instance method, which reads the context
            // rather than the event arguments.
            var ctl = d as MapImageViewer;
            if (ctl != null)
            {
                ctl.OnIsLiveChanged();
            }
        }

        /// <summary>
        /// Called when the <see cref="LocationDisplayType"/> property changes.
        /// </summary>
        private static void OnPropertyLocationDisplayChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forwards to the instance overload that saves the new display type to the user
            // settings.
            var ctl = d as MapImageViewer;
            if (ctl != null)
            {
                ctl.OnPropertyLocationDisplayChanged();
            }
        }

        /// <summary>
        /// Called when the <see cref="ShowDueReads"/> property changes.
        /// </summary>
        private static void OnPropertyShowDueReadsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Forwards so due-read mode can force tracking and clear or restore the hits.
            var ctl = d as MapImageViewer;
            if (ctl != null)
            {
                ctl.OnShowDueReadsChanged();
            }
        }

        /// <summary>
        /// Fires once per burst of view changes: stopping the timer first makes it one-shot, and
        /// Query then asks for objects in the current view.
        /// </summary>
        private void OnTimerInvalidateTick(object sender, EventArgs eventArgs)
        {
            m_invalidateTimer.Stop();
            Query();
        }

        /// <summary>
        /// Any pan or zoom on the context image takes the context out of live mode.
        /// </summary>
        private void OnContextImageManipulating(object sender, EventArgs e)
        {
            // Without an IPatrollerContext data context the manipulation changes nothing else.
            var context = DataContext as IPatrollerContext;
            if (context != null)
            {
                context.IsLive = false;
            }
        }

        /// <summary>
        /// Refreshes the hits on the map when the displayed hits change.
        /// </summary>
        private void OnDisplayedHitsChanged()
        {
            // Hits are fully rebuilt from the context's DisplayedHits, not from the property's new
            // value.
            RefreshDisplayedHitsOnMap();
        }

        /// <summary>
        /// Called when the context's DisplayedRead changes; the image is cleared first, so a null
        /// read, or a read without a context image, leaves the viewer blank.
        /// </summary>
        private void OnDisplayedReadChanged(object sender, EventArgs e)
        {
            m_contextImage.Image = null;

            var context = DataContext as IPatrollerContext;
            if (context != null && context.DisplayedRead != null)
            {
                m_contextImage.Image = context.DisplayedRead.ContextImage;

                // Only outside live mode is the map moved to the read: tracking is switched off
                // before centering so the map is not pulled back to the vehicle.
                if (m_map != null && !context.IsLive)
                {
                    m_map.IsVehicleTracked = false;
                    // A read without a location centers on the coordinate type's default value.
                    m_map.SetCenter(context.DisplayedRead.Location.GetValueOrDefault());
                }
            }
        }

        /// <summary>
        /// Both sets are rebuilt, reads first, and each rebuild also clears the map's active
        /// visual.
        /// </summary>
        private void OnDisplayedReadsChanged()
        {
            RefreshDisplayedReadsOnMap();
            RefreshDisplayedHitsOnMap();
        }

        /// <summary>
        /// Add and Remove are applied item by item, Replace and Move leave the map unchanged, and
        /// Reset falls to the default branch, which rebuilds every hit from the context.
        /// </summary>
        private void OnHitsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        AddHitOnMap(item);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        RemoveHitFromMap(item);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    RefreshDisplayedHitsOnMap();
                    break;
            }
        }

        /// <summary>
        /// The map tracks the vehicle while the view is live or due reads are shown; for example,
        /// if tracking is turned off on the map, the context's IsLive goes false, this runs, and
        /// tracking comes back on only when ShowDueReads is true.
        /// </summary>
        private void OnIsLiveChanged()
        {
            var context = DataContext as IPatrollerContext;
            if (context != null)
            {
                m_map.IsVehicleTracked = context.ShowDueReads || IsLive;
            }

            UpdateAddressVisibility();
        }

        /// <summary>
        /// Occurs when the <paramref name="sender"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnIsMapFullscreenChanged(object sender, EventArgs e)
        {
            // The presenter must swap between map and image before the address visibility is
            // computed from the same fullscreen flag.
            UpdateContentPresenter();
            UpdateAddressVisibility();
        }

        /// <summary>
        /// Occurs when the vehicle tracking is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnMapIsVehicleTrackedChanged(object sender, EventArgs e)
        {
            // Only losing tracking affects the context, which then leaves live mode; regaining
            // tracking does not make it live again.
            if (!m_map.IsVehicleTracked)
            {
                var context = DataContext as IPatrollerContext;
                if (context != null)
                {
                    context.IsLive = false;
                }
            }
        }

        /// <summary>
        /// Occurs when the active <paramref name="sender"/> changes.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnMapActiveVisualChanged(object sender, EventArgs e)
        {
            // Does nothing until the user interface options and the reads/hits service are both
            // available, so selections made before workspace initialization are ignored.
            var userInterfaceOptions = Workspace.Options["PatrollerUserInterface"];
            if (userInterfaceOptions != null && m_readsHitsService != null)
            {
                // Picking a read is honoured only when review is not disabled, whereas picking a
                // hit always selects it.
                var isMultiSelectEnabled = !(bool)userInterfaceOptions["IsReviewDisabled"];
                var selectedMapObject = m_map.ActiveVisual;
                if (selectedMapObject != null)
                {
                    // Any active visual that is not a HitVisual is treated as a read.
                    var isRead = !(selectedMapObject is HitVisual);
                    var context = DataContext as IPatrollerContext;
                    if (context != null)
                    {
                        var id = selectedMapObject.Id;
                        if (isRead)
                        {
                            if (isMultiSelectEnabled)
                            {
                                // The mode is switched before the id is set, because setting
                                // SelectedReadId runs RefreshActiveVisual, which picks the read or
                                // hit id according to Workspace.Mode.
                                Workspace.Mode = PatrollerMode.Reads;
                                context.SelectedReadId = id;
                            }
                        }
                        else
                        {
                            // Same order for hits: the mode first, then the id, so the active
                            // visual is resolved from SelectedHitId.
                            Workspace.Mode = PatrollerMode.Hits;
                            context.SelectedHitId = id;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Occurs when the map rotation option is modified (from options editor).
        /// </summary>
        private void OnOptionIsMapRotatingAtStartupChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The new value is read back from the options rather than from the event arguments,
            // and applies at once to the running map.
            m_map.IsDynamicRotationEnabled = (bool)Workspace.Options["PatrollerUserSettings"]["IsMapRotatingAtStartup"];
        }

        /// <summary>
        /// Occurs when the <see cref="IPatroller.OffloadStatus"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnPatrollerOffloadStatusChanged(object sender, EventArgs e)
        {
            // Overtime timestamps are removed from the map only after a successful offload with
            // the delete-after-offload option on; their ids are then forgotten so they are not
            // removed twice.
            Action method = () =>
            {
                // Handle deleting overtime visuals
                if (Workspace.Patroller.OffloadState == PatrollerOffloadStatusType.Succeeded)
                {
                    var offloadOptions = Workspace.Options["PatrollerOffload"];
                    if (offloadOptions != null)
                    {
                        var deleteAfter = (bool)offloadOptions["DeleteRecordsAfterSuccessOffload"];
                        if (deleteAfter)
                        {
                            m_map.Remove(m_overtimeTimestampMapVisuals);
                            m_overtimeTimestampMapVisuals.Clear();
                        }
                    }
                }
            };

            // Runs at once on the UI thread, otherwise queued on the dispatcher, since the map and
            // the id list belong to the UI thread.
            if (Dispatcher.CheckAccess())
            {
                method();
            }
            else
            {
                Dispatcher.BeginInvoke(method);
            }
        }

        /// <summary>
        /// Occurs when the vehicle's address is changed: the address text block shows the
        /// Patroller's address, and reads it again only as its source is set again.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnPatrollerAddressChanged(object sender, AddressEventargs e)
        {
            // The source is set to null and then back, so the text block drops the old source and
            // reads the address again.
            Action method = () =>
            {
                m_addressTextBlock.AddressSource = null;
                m_addressTextBlock.AddressSource = Workspace.Patroller as ISupportAddress;
            };

            // Always queued, even when already on the UI thread, so the text block is updated
            // after the current dispatcher work.
            Dispatcher.BeginInvoke(method);
        }

        /// <summary>
        /// Occurs when the <see cref="IPatroller.CurrentOvertime"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnPatrollerOvertimeChanged(object sender, EventArgs e)
        {
            Action method = () =>
            {
                // A timestamp is placed only when the map knows the vehicle position and the
                // patroller reports a current overtime.
                if (m_map.CurrentPosition != null && Workspace.Patroller.CurrentOvertime != null)
                {
                    // Remove seconds from string since it could change frequently
                    var timePattern = Thread.CurrentThread.CurrentCulture.DateTimeFormat.LongTimePattern;
                    // For example a long pattern of "HH:mm:ss" becomes "HH:mm" and "h:mm:ss tt"
                    // becomes "h:mm tt", so a stamp made at 14:05:37 reads "14:05".
                    timePattern = timePattern.Replace(":ss", "");
                    string timeText = DateTime.Now.ToString(timePattern);
                    // Each stamp gets a fresh id and display priority 10; the id is recorded so a
                    // successful offload can remove every stamp.
                    var visual = new TextVisual(timeText, m_map.CurrentPosition.Location.ToCoordinate(), Guid.NewGuid()) { DisplayPriority = 10 };
                    m_map.Add(visual);
                    m_overtimeTimestampMapVisuals.Add(visual.Id);
                }
            };

            if (Dispatcher.CheckAccess())
            {
                method();
            }
            else
            {
                Dispatcher.BeginInvoke(method);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="IPatroller.CurrentPosition"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnPatrollerPositionChanged(object sender, UnitGpsPositionEventArgs e)
        {
            // Fixes with an empty location are dropped before any dispatcher work is queued.
            if (e.Position.Location.IsEmpty)
            {
                return;
            }

            // A still-pending update is aborted, so bursts of fixes collapse to the latest one
            // instead of queuing behind each other on the dispatcher.
            if (m_positionDispatcherOperation != null && m_positionDispatcherOperation.Status == DispatcherOperationStatus.Pending)
            {
                m_positionDispatcherOperation.Abort();
                m_positionDispatcherOperation = null;
            }

            Action method = () =>
            {
                try
                {
                    // The map position is set only when it differs, which avoids redundant
                    // updates; the route layer still receives every position.
                    if (m_map != null && m_map.CurrentPosition?.Equals(e.Position) != true)
                    {
                        m_map.CurrentPosition = e.Position;
                    }

                    // Any exception thrown while the map or route layer applies the position is
                    // caught and discarded inside the queued action.
                    m_routeLayer?.SetCurrentPosition(e.Position);
                }
                catch (Exception)
                {
                }
            };

            // The operation is kept so the next fix can abort it if it has not run yet.
            m_positionDispatcherOperation = Dispatcher.BeginInvoke(method);
        }

        /// <summary>
        /// Occurs when the plate lists properties are loaded.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnPlateListsPropertiesLoaded(object sender, EventArgs e)
        {
            // Zones are reloaded only when the overlay layer was created; the layer is cleared
            // first so polygons are not added twice.
            if (m_zoneLayer != null)
            {
                Action method = () =>
                {
                    m_zoneLayer.Clear();
                    m_zoneLayer.AddZones(Workspace.Patroller.GetAllPolygons());
                };
                Dispatcher.BeginInvoke(method);
            }
        }

        /// <summary>
        /// Occurs when the location display type is changed.
        /// </summary>
        private void OnPropertyLocationDisplayChanged()
        {
            // Returns early before Initialize, when geodecoding is off, or when the user settings
            // group is missing.
            if (Workspace == null)
            {
                return;
            }

            if (!UsingGeodecoding)
            {
                return;
            }

            var options = Workspace.Options["PatrollerUserSettings"];
            if (options == null)
            {
                return;
            }

            var locationDisplay = (LocationDisplayType)options["LocationDisplayType"];
            // The setting is written only when it differs, so setting the same type again does not
            // touch the stored options.
            if (locationDisplay != LocationDisplayType)
            {
                Workspace.Options["PatrollerUserSettings"]["LocationDisplayType"] = LocationDisplayType;
            }
        }

        /// <summary>
        /// Occurs when the collection is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnReadsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Added items are handed over as one batch of ids, so AddReadsOnMap can add
                    // all found locations to the map in one call.
                    AddReadsOnMap(EnumerableExtras.Cast<Guid>(e.NewItems));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Each removed item is cast to Guid and removed on its own; Replace and Move
                    // leave the map unchanged and Reset rebuilds every read.
                    foreach (Guid item in e.OldItems)
                    {
                        RemoveReadFromMap(item);
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    RefreshDisplayedReadsOnMap();
                    break;
            }
        }

        /// <summary>
        /// Occurs when the <paramref name="sender"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnSelectedHitIdChanged(object sender, EventArgs e)
        {
            // Selection changes in the context move the map's active visual and center, using the
            // id that matches the current mode.
            RefreshActiveVisual();
        }

        /// <summary>
        /// Occurs when the <paramref name="sender"/> is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnSelectedReadIdChanged(object sender, EventArgs e)
        {
            // Same handler as for hits; RefreshActiveVisual decides which selected id to use from
            // Workspace.Mode.
            RefreshActiveVisual();
        }

        /// <summary>
        /// Occurs when the <see cref="ShowDueReads"/> property is changed.
        /// </summary>
        private void OnShowDueReadsChanged()
        {
            // Turning due reads on forces tracking; turning them off leaves tracking as it is.
            if (ShowDueReads)
            {
                m_map.IsVehicleTracked = true;
            }

            // With due reads on, the rebuild removes all hits and adds none back; with them off,
            // the context's hits are shown again.
            RefreshDisplayedHitsOnMap();
        }

        /// <summary>
        /// Occurs when the <see cref="IWorkspace"/> is initialized.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnWorkspaceInitialized(object sender, InitializedEventArgs e)
        {
            // The service is fetched first because AddHitOnMap and AddReadsOnMap queue items until
            // it is set.
            m_readsHitsService = Workspace.Services.Get<IReadsHitsService>();
            if (Workspace.IsMapAvailable)
            {
                var positioningOptions = Workspace.Options["PatrollerPositioning"];
                if (positioningOptions != null)
                {
                    // The stored mapping type picks which engine the builder creates.
                    var mappingType = (MappingType)positioningOptions["MappingType"];
                    // If no engine can be built and configured, mapping is switched off both for
                    // this session and in the user setting, so the next start does not retry.
                    if (LoadMappingEngine(mappingType))
                    {
                        LoadMapControlOptions();
                    }
                    else
                    {
                        // The trace message records why mapping was switched off.
                        ApplicationDiagnostic.Trace("Turning mapping OFF because no map engine could be loaded.");
                        Workspace.IsMapAvailable = false;
                        Workspace.Options["PatrollerUserSettings"]["IsMapMode"] = false;
                    }
                }
            }

            // Runs whether or not the engine loaded, so the presenter shows the map or the image
            // according to the fullscreen flag.
            UpdateContentPresenter();

            // Address settings are applied last, once the presenter content is in place.
            InitializeAddressTextBlock();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance with the specified workspace.
        /// </summary>
        /// <param name="workspace">Workspace to initialize with.</param>
        public void Initialize(IPatrollerWorkspace workspace)
        {
            // Workspace must be set before subscribing, because the subscribe helper skips a null
            // workspace and reads its Patroller.
            Workspace = workspace;
            SubscribeWorkspace();

            // The map is given the workspace and the viewbox container before any bindings refer
            // to it.
            m_map.Initialize(workspace, m_viewboxContainer);

            // Change handlers are added to the DataContext as it is now, so the DataContext must
            // already be set when Initialize is called.
            var desc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.DisplayedReadProperty, typeof(PatrollerContext));
            if (desc != null)
            {
                desc.AddValueChanged(DataContext, OnDisplayedReadChanged);
            }

            var isMapFullscreenDesc = DependencyPropertyDescriptor.FromName("IsMapFullscreen", typeof(Workspace), GetType());
            // Listens for fullscreen changes on the workspace so the presenter and address
            // visibility follow them.
            isMapFullscreenDesc?.AddValueChanged(Workspace, OnIsMapFullscreenChanged);

            var selectedReadIdDesc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.SelectedReadIdProperty, typeof(PatrollerContext));
            if (selectedReadIdDesc != null)
            {
                selectedReadIdDesc.AddValueChanged(DataContext, OnSelectedReadIdChanged);
            }

            var selectedHitIdDesc = DependencyPropertyDescriptor.FromProperty(PatrollerContext.SelectedHitIdProperty, typeof(PatrollerContext));
            if (selectedHitIdDesc != null)
            {
                selectedHitIdDesc.AddValueChanged(DataContext, OnSelectedHitIdChanged);
            }

            // Bindings are created last, after every handler their first values can trigger is in
            // place.
            RefreshBindings();
        }

        /// <summary>
        /// Adds a hit on the map.
        /// </summary>
        /// <param name="hitObject">Hit to add.</param>
        private void AddHitOnMap(object hitObject)
        {
            // Items are queued while the service is missing or the map is not ready; when the map
            // itself is null the comparison is false and the item goes on to the lookup.
            if (m_readsHitsService == null || (m_map?.IsReady == false))
            {
                m_pendingHits.Add(hitObject);
                return;
            }

            LightHit hit = null;

            // A Guid is resolved through the service; a LightHit is used as given, and any other
            // object is ignored.
            if ((hitObject is Guid))
            {
                var id = (Guid)hitObject;
                hit = m_readsHitsService.GetHit(id);
            }
            else
            {
                var lightHit = hitObject as LightHit;
                if (lightHit != null)
                {
                    hit = lightHit;
                }
            }

            if (hit != null)
            {
                // A hit with no location or an empty location is dropped, not queued, and never
                // recorded.
                if (hit.Location != null)
                {
                    if (!hit.Location.Value.IsEmpty)
                    {
                        m_map?.Add(new List<IMapObject> { hit });
                        // The id is recorded so a rebuild or a removal can take the hit off the
                        // map again.
                        m_hitMapObjects.Add(hit.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each item in turn through AddHitOnMap, so every item passes the same queueing and
        /// location checks.
        /// </summary>
        private void AddHitsOnMap(IEnumerable<object> hits)
        {
            foreach (var hit in hits)
            {
                AddHitOnMap(hit);
            }
        }

        /// <summary>
        /// Resolves read ids to locations and adds them in one batch; while the service or map is
        /// not ready the ids are queued.
        /// </summary>
        private void AddReadsOnMap(IEnumerable<Guid> reads)
        {
            if (m_readsHitsService == null || (m_map?.IsReady == false))
            {
                m_pendingReads.AddRange(reads);
                return;
            }

            var readLocations = new List<IMapObject>();
            foreach (Guid id in reads)
            {
                ReadLocation readLocation = m_readsHitsService.GetReadLocation(id);
                // A read the service cannot find, or one with no location, is skipped and its id
                // is not recorded.
                if (readLocation != null)
                {
                    if (readLocation.Location != null)
                    {
                        readLocations.Add(readLocation);
                        m_readMapObjects.Add(id);
                    }
                }
            }

            // An empty batch is not sent to the map.
            if (readLocations.Count > 0)
            {
                m_map?.Add(readLocations);
            }
        }

        /// <summary>
        /// Initializes the <see cref="UsingGeodecoding"/> and <see cref="LocationDisplayType"/> properties.
        /// </summary>
        private void InitializeAddressTextBlock()
        {
            // Geodecoding follows the global UseMaps setting, and the LocationDisplayType
            // assignments below may save to the user settings through their change callback.
            UsingGeodecoding = SettingsManager.UseMaps;
            if (UsingGeodecoding)
            {
                LocationDisplayType = LocationDisplayType.GeodecodedAddress;
            }
            else
            {
                LocationDisplayType = (LocationDisplayType)Workspace.Options["PatrollerUserSettings"]["LocationDisplayType"];
            }

            // This overwrites both branches above, so the type always ends up as GeodecodedAddress.
            LocationDisplayType = LocationDisplayType.GeodecodedAddress;

            // Visibility is refreshed after the display type is settled, using the fullscreen and
            // live flags.
            UpdateAddressVisibility();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Loads the map control options.
        /// </summary>
        private void LoadMapControlOptions()
        {
            // Rotation is read once at startup and then followed through the registered callback
            // whenever the option changes.
            var userOptions = Workspace.Options["PatrollerUserSettings"];
            if (userOptions != null)
            {
                m_map.IsDynamicRotationEnabled = (bool)userOptions["IsMapRotatingAtStartup"];
                userOptions.RegisterPropertyChangedCallback("IsMapRotatingAtStartup", OnOptionIsMapRotatingAtStartupChanged);
            }

            // Both the route and zone layers depend on positioning options; the zone overlay is
            // created only when the route layer is.
            var positioningOptions = Workspace.Options["PatrollerPositioning"];

            //Route layer
            if ((bool)positioningOptions["IsVehicleRouteVisible"])
            {
                // The route layer is attached to the map and capped at MaximumSegmentsCount
                // segments before it is initialized.
                m_routeLayer = new RouteLayer();
                m_map.SetRouteLayer(m_routeLayer);

                m_routeLayer.MaximumSegmentsCount = MaximumSegmentsCount;
                {
                    // Calculation settings come from the UI configuration; when none is present
                    // the layer keeps its own calculation option.
                    var uiConfiguration = ConfigurationBase.GetCurrentConfiguration() as UiConfigurationBase;
                    if (uiConfiguration != null)
                    {
                        var showRouteSegmentsCount = uiConfiguration.Mapping.ShowRouteSegmentsCount;
                        var routePositionThreshold = uiConfiguration.Mapping.RoutePositionsThreshold;
                        var minimumSnappingAngle = uiConfiguration.Mapping.MinimumRouteSnappingAngle;
                        IRouteCalculationOption routeCalculationOption = new RouteCalculationOption(showRouteSegmentsCount, minimumSnappingAngle, routePositionThreshold);
                        m_routeLayer.SetCalculationOption(routeCalculationOption);
                    }
                }
                // Initialized with the engine already set on the map by LoadMappingEngine, then
                // given a fixed id and added to the layer manager.
                m_routeLayer.Initialize(m_map.MapEngine);
                m_routeLayer.Id = new Guid("{33A2E71B-5940-44D6-9E2E-C43A49E70D46}");
                m_map.LayersManager.AddLayer(m_routeLayer);

                if ((bool)positioningOptions["DisplayParkingLotOverlay"])
                {
                    // The zone overlay is filled at once with every polygon of the patroller;
                    // OnPlateListsPropertiesLoaded refills it later.
                    m_zoneLayer = new ZoneLayer();

                    m_zoneLayer.Initialize(m_mapEngine);

                    m_map.LayersManager.AddLayer(m_zoneLayer);
                    m_zoneLayer.AddZones(Workspace.Patroller.GetAllPolygons());
                }
            }
        }

        /// <summary>
        /// Loads the mapping engine.
        /// </summary>
        /// <param name="mappingType">Mapping technology to use.</param>
        /// <returns>True if successful.</returns>
        private bool LoadMappingEngine(MappingType mappingType)
        {
            try
            {
                // The builder may return null, which is reported as failure without going through
                // the catch block.
                m_mapEngine = MappingBuilder.BuildMapEngine(mappingType);
                if (m_mapEngine != null)
                {
                    // Stored engine options are applied only when the engine supports them and a
                    // stored byte array exists.
                    if (m_mapEngine is IMapEngineOptions mapOptions)
                    {
                        var engineOptions = (byte[])Workspace.Options["PatrollerPositioning"]
                            [
                            "PatrollerMapEngineOptions"
                            ];

                        if (engineOptions != null)
                        {
                            mapOptions.LoadOptions(engineOptions);
                        }
                    }

                    // Rotation thresholds come from the patroller before the engine is handed to
                    // the map.
                    m_mapEngine.MinAngleToRotateMap = Workspace.Patroller.MinAngleToRotateMap;
                    m_mapEngine.SnapMapRotationTo90Degrees = Workspace.Patroller.SnapMapRotationTo90Degrees;

                    // Events are hooked up before the engine is given to the map, so a Ready
                    // raised during that handover replays the queued items.
                    m_mapEngine.Ready += OnMapEngineReady;
                    m_mapEngine.ViewChanged += OnMapEngineViewChanged;

                    // A stored initial position sets zoom and center; the zoom level depends on
                    // the engine type, and an empty position leaves the engine's own view.
                    var position = (XmlSerializableCoordinate)Workspace.Options["PatrollerUserSettings"]["InitialGpsPosition"];
                    if (!position.IsEmpty)
                    {
                        m_mapEngine.SetZoomLevel(mappingType == MappingType.ArcGIS ? 1.4 : 16);
                        m_mapEngine.SetCenter(position.ToCoordinate());
                    }

                    m_map.MapEngine = m_mapEngine;
                }
            }
            catch (Exception exception)
            {
                // The exception is traced and then the engine is released as described below.
                ApplicationDiagnostic.Trace("Unable to build the desired mapping engine", exception);

                // An engine that failed while being configured was not given to the map control:
                // it is released as in Dispose, and failure is reported.
                UnsubscribeMapEngine();
                ((IDisposable)m_mapEngine)?.Dispose();
                m_mapEngine = null;
            }

            // Success means an engine was built, configured and given to the map control.
            return m_mapEngine != null;
        }

        /// <summary>
        /// Occurs when the <paramref name="sender"/> is ready.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnMapEngineReady(object sender, EventArgs e)
        {
            if (m_pendingHits.Count > 0)
            {
                // The list is copied and cleared before the replay, so a hit queued again by
                // AddHitOnMap stays queued and is not added to the list being enumerated.
                var pendingHits = m_pendingHits.ToArray();
                m_pendingHits.Clear();
                AddHitsOnMap(pendingHits);
            }

            // Queued read ids are replayed the same way as hits, copied and cleared first so a
            // read queued again stays queued.
            if (m_pendingReads.Count > 0)
            {
                var pendingReads = m_pendingReads.ToArray();
                m_pendingReads.Clear();
                AddReadsOnMap(pendingReads);
            }
        }

        /// <summary>
        /// Occurs when the view port is changed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event arguments</param>
        private void OnMapEngineViewChanged(object sender, EventArgs e)
        {
            // Every view change goes through the throttle, not straight to a query.
            InvalidateMapObjects();
        }

        /// <summary>
        /// Invalidates the visible layer(s).
        /// </summary>
        protected void InvalidateMapObjects()
        {
            // After Dispose, view changes are ignored so no timer or query starts.
            if (m_disposed)
            {
                return;
            }

            var now = Environment.TickCount;
            // Within 500 ms of the last invalidation the timer is restarted instead; for example
            // changes at 0, 200 and 600 ms query at 0, restart the timer at 200 and 600, and query
            // again at about 1100 ms when the changes stop.
            if (now - m_lastInvalidateTick < m_invalidateDelay.TotalMilliseconds)
            {
                if (m_invalidateTimer == null)
                {
                    m_invalidateTimer = new Timer(m_invalidateDelay, System.Windows.Threading.DispatcherPriority.Normal, OnTimerInvalidateTick, Dispatcher.CurrentDispatcher);
                }

                m_invalidateTimer.Stop();
                m_invalidateTimer.Start();

                // Moving the mark on each deferred change keeps pushing the query back while
                // changes keep arriving less than 500 ms apart.
                m_lastInvalidateTick = now;
            }
            else
            {
                Query();
            }
        }

        /// <summary>
        /// Starts an asynchronous query for the map objects in the engine's current view area.
        /// </summary>
        private void Query()
        {
            var mapQueryService = Workspace.Services.Get<IMapObjectBuilderService>();
            if (mapQueryService != null)
            {
                // The throttle mark is reset here only when the query service exists, so without
                // it every view change is treated as outside the window.
                m_lastInvalidateTick = Environment.TickCount;
                if (m_mapEngine != null)
                {
                    var viewArea = m_mapEngine.GetViewArea(true);
                    // OnQueryCompleted receives the result; no state object is passed along.
                    mapQueryService.BeginQuery(viewArea, null, OnQueryCompleted, null);
                }
            }
        }

        /// <summary>
        /// The query service is looked up again to end the query; a missing service or a null
        /// result adds nothing.
        /// </summary>
        private void OnQueryCompleted(IAsyncResult ar)
        {
            var mapQueryService = Workspace.Services.Get<IMapObjectBuilderService>();
            IList<IMapObject> items = mapQueryService?.EndQuery(ar);

            if (items != null)
            {
                // Results are added through the dispatcher, so the map changes on the control's
                // thread whatever thread completes the query.
                Action method = () => CreateViews(items);
                Dispatcher.BeginInvoke(method);
            }
        }

        /// <summary>
        /// Adds the query results in one call; after Dispose the map is null and nothing is added.
        /// </summary>
        private void CreateViews(IList<IMapObject> items)
        {
            m_map?.Add(items);
        }

        /// <summary>
        /// Refreshes the active visual.
        /// </summary>
        private void RefreshActiveVisual()
        {
            try
            {
                var context = DataContext as IPatrollerContext;
                if (context != null)
                {
                    // The read id is used in Reads mode, otherwise the hit id; failures are traced
                    // rather than thrown to the property change that caused them.
                    m_map.SetActiveAndCenter(Workspace.Mode == PatrollerMode.Reads ? context.SelectedReadId : context.SelectedHitId);
                }
            }
            catch (Exception exception)
            {
                ApplicationDiagnostic.Trace("Unable to refresh the active visual", exception);
            }
        }

        /// <summary>
        /// Refreshes bindings.
        /// </summary>
        private void RefreshBindings()
        {
            // With no source, this path resolves against the map's data context, so the navigation
            // tools show only in fullscreen.
            var binding1 = new Binding
            {
                Path = new PropertyPath("Workspace.IsMapFullscreen"),
                Mode = BindingMode.OneWay
            };

            BindingOperations.SetBinding(m_map, MapControl.ShowNavigationToolsProperty, binding1);

            // Inverted by the converter: the context image can be manipulated only when the map is
            // not fullscreen.
            var binding2 = new Binding
            {
                Path = new PropertyPath("Workspace.IsMapFullscreen"),
                Converter = new NotConverter(),
                Mode = BindingMode.OneWay
            };

            BindingOperations.SetBinding(m_contextImage, IsManipulationEnabledProperty, binding2);

            // No source is set, so these two follow whatever DataContext this control has, and
            // each new value goes through the change callbacks.
            var binding3 = new Binding
            {
                Path = new PropertyPath(PatrollerContext.DisplayedReadsProperty)
            };

            BindingOperations.SetBinding(this, DisplayedReadsProperty, binding3);

            var binding4 = new Binding
            {
                Path = new PropertyPath(PatrollerContext.DisplayedHitsProperty)
            };

            BindingOperations.SetBinding(this, DisplayedHitsProperty, binding4);

            // Unlike the two above, the source is fixed to the DataContext present now, so a later
            // DataContext change does not move these bindings.
            var binding5 = new Binding
            {
                Source = DataContext,
                Path = new PropertyPath(PatrollerContext.IsLiveProperty),
                Mode = BindingMode.OneWay
            };

            BindingOperations.SetBinding(this, IsLiveProperty, binding5);

            var binding6 = new Binding
            {
                Source = DataContext,
                Path = new PropertyPath(PatrollerContext.ShowDueReadsProperty),
                Mode = BindingMode.OneWay
            };

            BindingOperations.SetBinding(this, ShowDueReadsProperty, binding6);
        }

        /// <summary>
        /// Refreshes the displayed hits.
        /// </summary>
        private void RefreshDisplayedHitsOnMap()
        {
            // The selection is cleared before the hit markers it may point at are removed.
            m_map.ActiveVisual = null;
            m_map.Remove(m_hitMapObjects);
            m_hitMapObjects.Clear();
            var context = DataContext as IPatrollerContext;
            if (context != null)
            {
                var displayedHits = context.DisplayedHits;

                // Hits are re-added only outside due-read mode; each goes through AddHitOnMap, so
                // some may be queued rather than shown.
                if (displayedHits != null && !context.ShowDueReads)
                {
                    foreach (var item in displayedHits)
                    {
                        AddHitOnMap(item);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the displayed reads.
        /// </summary>
        private void RefreshDisplayedReadsOnMap()
        {
            // Same clear-then-rebuild order as for hits, here for the read markers.
            m_map.ActiveVisual = null;
            m_map.Remove(m_readMapObjects);
            m_readMapObjects.Clear();
            var context = DataContext as IPatrollerContext;
            if (context != null)
            {
                var displayedReads = context.DisplayedReads;

                if (displayedReads != null)
                {
                    AddReadsOnMap(context.DisplayedReads);
                }
            }
        }

        /// <summary>
        /// Removes a hit from the map.
        /// </summary>
        /// <param name="hitObject">Hit to remove.</param>
        private void RemoveHitFromMap(object hitObject)
        {
            // Accepts a Guid or a Hit; any other object leaves the id empty and nothing is
            // removed.
            var hitId = Guid.Empty;
            if (hitObject is Guid)
            {
                var id = (Guid)hitObject;
                hitId = id;
            }
            else
            {
                var hit = hitObject as Hit;
                if (hit != null)
                {
                    hitId = hit.Id;
                }
            }

            if (hitId != Guid.Empty)
            {
                m_map.Remove(hitId);
                m_hitMapObjects.Remove(hitId);
            }
        }

        /// <summary>
        /// Removes a read from the map.
        /// </summary>
        /// <param name="readId">Read id to remove.</param>
        private void RemoveReadFromMap(Guid readId)
        {
            // An empty id is ignored; otherwise the marker is removed from the map and from the
            // tracked id list.
            if (readId != Guid.Empty)
            {
                m_map.Remove(readId);
                m_readMapObjects.Remove(readId);
                // The index steps back by one per removal and never drops below zero from this
                // line.
                m_selectedIndex = m_selectedIndex == 0 ? m_selectedIndex : m_selectedIndex - 1;
            }
        }

        /// <summary>
        /// Subscribes to context image events.
        /// </summary>
        private void SubscribeContextImage()
        {
            if (m_contextImage != null)
            {
                m_contextImage.Manipulating += OnContextImageManipulating;
            }
        }

        /// <summary>
        /// Subscribes to hit list events.
        /// </summary>
        /// <param name="col">Events source.</param>
        private void SubscribeHitsCollection(INotifyCollectionChanged col)
        {
            if (col != null)
            {
                col.CollectionChanged += OnHitsCollectionChanged;
            }
        }

        /// <summary>
        /// Subscribes to map events.
        /// </summary>
        private void SubscribeMap()
        {
            if (m_map != null)
            {
                m_map.ActiveVisualChanged += OnMapActiveVisualChanged;
                m_map.IsVehicleTrackedChanged += OnMapIsVehicleTrackedChanged;
            }
        }

        /// <summary>
        /// Subscribes to reads list events.
        /// </summary>
        /// <param name="col">Events source.</param>
        private void SubscribeReadsCollection(INotifyCollectionChanged col)
        {
            if (col != null)
            {
                col.CollectionChanged += OnReadsCollectionChanged;
            }
        }

        /// <summary>
        /// Subscribes to workspace events.
        /// </summary>
        private void SubscribeWorkspace()
        {
            // Every patroller event handled here is matched by a removal in UnsubscribeWorkspace;
            // a new subscription needs a matching removal there.
            if (Workspace != null)
            {
                Workspace.Initialized += OnWorkspaceInitialized;
                Workspace.Patroller.PositionChanged += OnPatrollerPositionChanged;
                Workspace.Patroller.OvertimeZoneChanged += OnPatrollerOvertimeChanged;
                Workspace.Patroller.OffloadStatusChanged += OnPatrollerOffloadStatusChanged;
                Workspace.Patroller.PlateListsPropertiesLoaded += OnPlateListsPropertiesLoaded;
                Workspace.Patroller.AddressChanged += OnPatrollerAddressChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from context image events.
        /// </summary>
        private void UnsubscribeContextImage()
        {
            if (m_contextImage != null)
            {
                m_contextImage.Manipulating -= OnContextImageManipulating;
            }
        }

        /// <summary>
        /// Unsubscribes from hit list events.
        /// </summary>
        /// <param name="col">Events source.</param>
        private void UnsubscribeHitsCollection(INotifyCollectionChanged col)
        {
            if (col != null)
            {
                col.CollectionChanged -= OnHitsCollectionChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from map events.
        /// </summary>
        private void UnsubscribeMap()
        {
            if (m_map != null)
            {
                m_map.ActiveVisualChanged -= OnMapActiveVisualChanged;
                m_map.IsVehicleTrackedChanged -= OnMapIsVehicleTrackedChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from map engine events.
        /// </summary>
        private void UnsubscribeMapEngine()
        {
            if (m_mapEngine != null)
            {
                m_mapEngine.Ready -= OnMapEngineReady;
                m_mapEngine.ViewChanged -= OnMapEngineViewChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from reads list events.
        /// </summary>
        /// <param name="col">Events source.</param>
        private void UnsubscribeReadsCollection(INotifyCollectionChanged col)
        {
            if (col != null)
            {
                col.CollectionChanged -= OnReadsCollectionChanged;
            }
        }

        /// <summary>
        /// Unsubscribes from workspace events.
        /// </summary>
        private void UnsubscribeWorkspace()
        {
            if (Workspace != null)
            {
                Workspace.Initialized -= OnWorkspaceInitialized;
                Workspace.Patroller.PositionChanged -= OnPatrollerPositionChanged;
                Workspace.Patroller.OvertimeZoneChanged -= OnPatrollerOvertimeChanged;
                Workspace.Patroller.OffloadStatusChanged -= OnPatrollerOffloadStatusChanged;
                Workspace.Patroller.PlateListsPropertiesLoaded -= OnPlateListsPropertiesLoaded;
                Workspace.Patroller.AddressChanged -= OnPatrollerAddressChanged;
            }
        }

        /// <summary>
        /// The address shows only while the map is fullscreen and the view is live.
        /// </summary>
        private void UpdateAddressVisibility()
        {
            m_addressTextBlock.Visibility = Workspace.IsMapFullscreen && IsLive ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Update the image viewer content.
        /// </summary>
        private void UpdateContentPresenter()
        {
            // Content is cleared before being set, so the presenter lets go of the element it held
            // before taking the map or the image.
            m_fullScreenPresenter.Content = null;
            m_fullScreenPresenter.Content = Workspace.IsMapFullscreen ? (object)m_map : m_contextImage;
        }
        #endregion

        /// <summary>
        /// Decremented on each read removal.
        /// </summary>
        private volatile int m_selectedIndex = -1;
        /// <summary>
        /// Ids of hit markers currently on the map, used to remove them all in a rebuild.
        /// </summary>
        private readonly IList<Guid> m_hitMapObjects = new List<Guid>();
        /// <summary>
        /// Ids of overtime timestamp text visuals, removed together after a successful offload.
        /// </summary>
        private readonly IList<Guid> m_overtimeTimestampMapVisuals = new List<Guid>();
        /// <summary>
        /// Ids of read markers currently on the map.
        /// </summary>
        private readonly IList<Guid> m_readMapObjects = new List<Guid>();
        /// <summary>
        /// Guid or LightHit items waiting for the service and a ready map; replayed and cleared in
        /// OnMapEngineReady.
        /// </summary>
        private readonly List<object> m_pendingHits = new List<object>();
        /// <summary>
        /// Read ids waiting for the service and a ready map.
        /// </summary>
        private readonly List<Guid> m_pendingReads = new List<Guid>();

        /// <summary>
        /// Window in which further view changes defer the map query.
        /// </summary>
        private readonly TimeSpan m_invalidateDelay = TimeSpan.FromMilliseconds(500);
        private ZoomableImage m_contextImage;

        private MapControl m_map;
        private IMapEngine m_mapEngine;
        private IReadsHitsService m_readsHitsService;
        private IRouteLayer m_routeLayer;
        private ZoneLayer m_zoneLayer;
        /// <summary>
        /// The last queued position update, so a newer fix can abort it while it is still pending.
        /// </summary>
        private DispatcherOperation m_positionDispatcherOperation;
        /// <summary>
        /// Environment.TickCount in milliseconds at the last query or deferral; compared by
        /// subtraction.
        /// </summary>
        private int m_lastInvalidateTick;
        /// <summary>
        /// Created on the first deferred invalidation and reused after that.
        /// </summary>
        private Timer m_invalidateTimer;
        /// <summary>
        /// Volatile because InvalidateMapObjects reads it after Dispose may have set it.
        /// </summary>
        private volatile bool m_disposed;
    }
}
