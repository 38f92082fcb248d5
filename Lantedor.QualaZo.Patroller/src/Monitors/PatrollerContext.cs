/*
 * The data context of one monitor window: which reads and hits the lists show, which read and hit
 * are selected, and the live / filtered / due-reads switches the controls bind to. Selecting an id
 * loads its read or hit through the Patroller; the address and location follow the Patroller's
 * AddressChanged event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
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
            DependencyProperty.Register(nameof(IsFiltered), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(false, OnIsFilteredChanged));

        public static readonly DependencyProperty ShowDueReadsProperty =
            DependencyProperty.Register(nameof(ShowDueReads), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowPendingHitsProperty =
            DependencyProperty.Register(nameof(ShowPendingHits), typeof(bool), typeof(PatrollerContext), new PropertyMetadata(false, OnShowPendingHitsChanged));

        public static readonly DependencyProperty PendingHitsCountProperty =
            DependencyProperty.Register(nameof(PendingHitsCount), typeof(int), typeof(PatrollerContext), new PropertyMetadata(0));

        public static readonly DependencyProperty SelectedHitProperty =
            DependencyProperty.Register(nameof(SelectedHit), typeof(LightHit), typeof(PatrollerContext), new PropertyMetadata(null));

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
                Patroller.ShowDueReadsChanged += OnPatrollerShowDueReadsChanged;
            }

            m_readsHitsService = Workspace?.Services.Get<IReadsHitsService>();
            if (m_readsHitsService != null)
            {
                m_readsHitsService.ReadsReceived += OnReadsHitsServiceReadsReceived;
                m_readsHitsService.DeleteReadCompleted += OnReadsHitsServiceDeleteReadCompleted;
                ((INotifyCollectionChanged)m_readsHitsService.ActiveHitsIds).CollectionChanged += OnActiveHitsIdsChanged;
                PendingHitsCount = m_readsHitsService.ActiveHitsIds.Count;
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

        public LightHit SelectedHit
        {
            get { return (LightHit)GetValue(SelectedHitProperty); }
            private set { SetValue(SelectedHitProperty, value); }
        }

        public IMonitor Monitor { get; }

        public Window Window { get; }

        public IPatrollerWorkspace Workspace { get; }

        public IPatroller Patroller => Workspace?.Patroller;

        public INotificationTrayCollection NotificationsTray { get; set; }

        public IOptionsCollection Options => Workspace?.Options;

        public IPageCollection Pages { get; set; }

        public bool IsConnectedToServer => Patroller?.IsConnectedToServer ?? false;

        public bool IsSelectingTires { get; set; }

        public bool ShowPendingHits
        {
            get { return (bool)GetValue(ShowPendingHitsProperty); }
            set { SetValue(ShowPendingHitsProperty, value); }
        }

        /// <summary>The hits nobody has acted on yet, as the service counts them: the task bar's Hits button shows it.</summary>
        public int PendingHitsCount
        {
            get { return (int)GetValue(PendingHitsCountProperty); }
            private set { SetValue(PendingHitsCountProperty, value); }
        }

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
            // A read chosen by the user stays shown: the next live read must not replace it.
            if (id != Guid.Empty)
            {
                context.IsLive = false;
            }

            context.SelectedRead = id == Guid.Empty ? null : context.Patroller?.GetRead(id, true);
            context.DisplayedRead = context.SelectedRead;
        }

        private static void OnSelectedHitIdChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var context = (PatrollerContext)d;
            var id = (Guid)e.NewValue;
            if (id != Guid.Empty)
            {
                context.IsLive = false;
            }

            var hit = id == Guid.Empty ? null : context.Patroller?.GetHit(id);
            context.SelectedHit = hit == null ? null : hit as LightHit ?? new LightHit(hit);
            context.DisplayedRead = context.SelectedHit == null ? null : context.Patroller?.GetRead(context.SelectedHit.MainReadId, true);
        }

        private static void OnIsLiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PatrollerContext)d).ShowLiveReadsHits();
        }

        /// <summary>A cleared search shows the service's lists again, without going live.</summary>
        private static void OnIsFilteredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var context = (PatrollerContext)d;
            if (!context.IsFiltered && context.m_readsHitsService != null)
            {
                context.DisplayedReads = context.m_readsHitsService.Reads;
                context.DisplayedHits = context.m_readsHitsService.CachedHitsView;
            }
        }

        /// <summary>The service's hits view keeps only the pending (active) hits while this is set.</summary>
        private static void OnShowPendingHitsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var service = ((PatrollerContext)d).m_readsHitsService;
            if (service != null)
            {
                service.ShowPendingHits = (bool)e.NewValue;
            }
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

        /// <summary>While live, the lists show the reads and hits the service gathers as they come in; going live ends a search.</summary>
        private void ShowLiveReadsHits()
        {
            if (IsLive && m_readsHitsService != null)
            {
                IsFiltered = false;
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

        /// <summary>
        /// A deleted read leaves the viewer and the search result; the service's live list drops it itself.
        /// </summary>
        private void OnReadsHitsServiceDeleteReadCompleted(object sender, DeleteEventArgs e)
        {
            if (DisplayedReads != null && DisplayedReads != m_readsHitsService.Reads && DisplayedReads.Contains(e.Id))
            {
                DisplayedReads = DisplayedReads.Where(id => id != e.Id).ToList();
            }

            if (SelectedReadId == e.Id)
            {
                SelectedReadId = Guid.Empty;
            }

            if (DisplayedRead?.Id == e.Id)
            {
                DisplayedRead = null;
            }
        }

        private void OnActiveHitsIdsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            PendingHitsCount = m_readsHitsService.ActiveHitsIds.Count;
        }

        private void OnPatrollerShowDueReadsChanged(object sender, ShowDueReadsEventArgs e)
        {
            ShowDueReads = e.Show;
        }

        private void OnPatrollerAddressChanged(object sender, AddressEventargs e)
        {
            Address = e.Address;
            Location = e.Location;
        }

        #endregion Methods
    }
}
