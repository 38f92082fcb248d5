/*
 * The data context of one monitor window: which reads and hits the lists show, which read and hit
 * are selected, and the live / filtered / due-reads switches the controls bind to. Selecting an id
 * loads its read or hit through the Patroller; the address and location follow the Patroller's
 * AddressChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Lantedor.Geometry;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Workspace.Monitors;
using Lantedor.Workspace.Monitors.Notifications;
using Lantedor.Workspace.Options;
using Lantedor.Workspace.Pages;

namespace Lantedor.QualaZo.Patroller.Monitors
{
    public sealed class PatrollerContext : DependencyObject, IPatrollerContext
    {
        #region Dependency Properties

        public static readonly DependencyProperty DisplayedHitsProperty =
            DependencyProperty.Register(nameof(DisplayedHits), typeof(IEnumerable), typeof(PatrollerContext), new PropertyMetadata(null, OnDisplayedListChanged));

        public static readonly DependencyProperty DisplayedReadsProperty =
            DependencyProperty.Register(nameof(DisplayedReads), typeof(IList<Guid>), typeof(PatrollerContext), new PropertyMetadata(null, OnDisplayedListChanged));

        public static readonly DependencyProperty DisplayedReadProperty =
            DependencyProperty.Register(nameof(DisplayedRead), typeof(Read), typeof(PatrollerContext), new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedReadIdProperty =
            DependencyProperty.Register(nameof(SelectedReadId), typeof(Guid), typeof(PatrollerContext), new PropertyMetadata(Guid.Empty, OnSelectedReadIdChanged));

        public static readonly DependencyProperty SelectedHitIdProperty =
            DependencyProperty.Register(nameof(SelectedHitId), typeof(Guid), typeof(PatrollerContext), new PropertyMetadata(Guid.Empty, OnSelectedHitIdChanged));

        public static readonly DependencyProperty IsLiveProperty =
            DependencyProperty.Register(nameof(IsLive), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(true, OnIsLiveChanged));

        public static readonly DependencyProperty IsFilteredProperty =
            DependencyProperty.Register(nameof(IsFiltered), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowDueReadsProperty =
            DependencyProperty.Register(nameof(ShowDueReads), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(false));

        #endregion Dependency Properties

        private readonly IReadsHitsService m_readsHitsService;

        #region Constructors

        public PatrollerContext(IPatrollerWorkspace workspace, IMonitor monitor, Window window)
        {
            Workspace = workspace;
            Monitor = monitor;
            Window = window;
            DisplayedReads = new List<Guid>();
            DisplayedHits = new ListCollectionView(new List<LightHit>());

            if (Patroller != null)
            {
                Patroller.AddressChanged += OnPatrollerAddressChanged;
            }

            m_readsHitsService = Workspace?.Services.Get<IReadsHitsService>();
            if (m_readsHitsService != null)
            {
                m_readsHitsService.ReadsReceived += OnReadsHitsServiceReadsReceived;
                ShowLiveReadsHits();
            }
        }

        #endregion Constructors

        #region Properties

        public IEnumerable DisplayedHits
        {
            get { return (IEnumerable)GetValue(DisplayedHitsProperty); }
            set { SetValue(DisplayedHitsProperty, value); }
        }

        public IList<Guid> DisplayedReads
        {
            get { return (IList<Guid>)GetValue(DisplayedReadsProperty); }
            set { SetValue(DisplayedReadsProperty, value); }
        }

        public Read DisplayedRead
        {
            get { return (Read)GetValue(DisplayedReadProperty); }
            private set { SetValue(DisplayedReadProperty, value); }
        }

        public Guid SelectedReadId
        {
            get { return (Guid)GetValue(SelectedReadIdProperty); }
            set { SetValue(SelectedReadIdProperty, value); }
        }

        public Guid SelectedHitId
        {
            get { return (Guid)GetValue(SelectedHitIdProperty); }
            set { SetValue(SelectedHitIdProperty, value); }
        }

        public bool IsLive
        {
            get { return (bool)GetValue(IsLiveProperty); }
            set { SetValue(IsLiveProperty, value); }
        }

        public bool IsFiltered
        {
            get { return (bool)GetValue(IsFilteredProperty); }
            set { SetValue(IsFilteredProperty, value); }
        }

        public bool ShowDueReads
        {
            get { return (bool)GetValue(ShowDueReadsProperty); }
            set { SetValue(ShowDueReadsProperty, value); }
        }

        public Read SelectedRead { get; private set; }

        public LightHit SelectedHit { get; private set; }

        public IMonitor Monitor { get; }

        public Window Window { get; }

        public IPatrollerWorkspace Workspace { get; }

        public IPatroller Patroller => Workspace?.Patroller;

        public INotificationTrayCollection NotificationsTray { get; set; }

        public IOptionsCollection Options => Workspace?.Options;

        public IPageCollection Pages { get; set; }

        public bool IsConnectedToServer => Patroller?.IsConnectedToServer ?? false;

        public bool IsSelectingTires { get; set; }

        public bool ShowPendingHits { get; set; }

        /// <summary>Displayed hits that nobody has acted on yet.</summary>
        public int ActiveHitsCount => DisplayedHits?.OfType<Hit>().Count(hit => hit.UserAction == Lantedor.QualaZo.Common.Entities.HitUserAction.None) ?? 0;

        public string Address { get; private set; }

        public Coordinate? Location { get; private set; }

        #endregion Properties

        #region Methods

        /// <summary>The brush of a hit's colour, as the lists and the map draw it.</summary>
        public static SolidColorBrush GetHitColorImp(Hit hit)
        {
            var color = hit?.HitColor ?? System.Drawing.Color.Transparent;
            var brush = new SolidColorBrush(Color.FromArgb(color.A, color.R, color.G, color.B));
            brush.Freeze();
            return brush;
        }

        public SolidColorBrush GetHitColor(Hit hit)
        {
            return GetHitColorImp(hit);
        }

        public int GetHitPriority(Hit hit)
        {
            return hit?.Priority ?? 0;
        }

        public void SetDisplayedHits(IList<Guid> hits)
        {
            var lightHits = new List<LightHit>();
            foreach (var id in hits ?? new List<Guid>())
            {
                var hit = Patroller?.GetHit(id);
                if (hit != null)
                {
                    lightHits.Add(hit as LightHit ?? new LightHit(hit));
                }
            }

            DisplayedHits = new ListCollectionView(lightHits);
        }

        public void SetDisplayedHitsFromReads(IList<Guid> reads)
        {
            var hitIds = new List<Guid>();
            foreach (var id in reads ?? new List<Guid>())
            {
                var read = Patroller?.GetRead(id, false, true, true);
                if (read?.Hits != null)
                {
                    hitIds.AddRange(read.Hits.Select(hit => hit.Id).Where(hitId => !hitIds.Contains(hitId)));
                }
            }

            SetDisplayedHits(hitIds);
        }

        private static void OnSelectedReadIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var context = (PatrollerContext)d;
            var id = (Guid)e.NewValue;
            context.SelectedRead = id == Guid.Empty ? null : context.Patroller?.GetRead(id, true);
            context.DisplayedRead = context.SelectedRead;
        }

        private static void OnSelectedHitIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var context = (PatrollerContext)d;
            var id = (Guid)e.NewValue;
            var hit = id == Guid.Empty ? null : context.Patroller?.GetHit(id);
            context.SelectedHit = hit == null ? null : hit as LightHit ?? new LightHit(hit);
            context.DisplayedRead = context.SelectedHit == null ? null : context.Patroller?.GetRead(context.SelectedHit.MainReadId, true);
        }

        private static void OnIsLiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PatrollerContext)d).ShowLiveReadsHits();
        }

        /// <summary>A list other than the service's live ones is a search result: it ends live.</summary>
        private static void OnDisplayedListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var context = (PatrollerContext)d;
            var service = context.m_readsHitsService;
            if (service != null && e.NewValue != service.Reads && e.NewValue != service.CachedHitsView)
            {
                context.IsLive = false;
            }
        }

        /// <summary>While live, the lists show the reads and hits the service gathers as they come in.</summary>
        private void ShowLiveReadsHits()
        {
            if (IsLive && m_readsHitsService != null)
            {
                DisplayedReads = m_readsHitsService.Reads;
                DisplayedHits = m_readsHitsService.CachedHitsView;
            }
        }

        private void OnReadsHitsServiceReadsReceived(object sender, ReadsEventArgs e)
        {
            if (IsLive)
            {
                DisplayedRead = e.Reads.LastOrDefault();
            }
        }

        private void OnPatrollerAddressChanged(object sender, AddressEventargs e)
        {
            Address = e.Address;
            Location = e.Location;
        }

        #endregion Methods
    }
}
