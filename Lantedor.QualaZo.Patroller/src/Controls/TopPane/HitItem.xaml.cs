/*
 * List box item that shows one hit: it fills its background from the hit's color, derives a text
 * brush from that color and shows the hit's first read. The foreground brush built in Initialize
 * is what RefreshForeground applies on load, selection and unselection, so Initialize is expected
 * before the item loads; otherwise the unselected foreground is null. The read comes from the
 * service cache when present; otherwise it is fetched asynchronously and set on the UI thread, and
 * Cancel stops that fetch.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.Drawing;
using Lantedor.Windows.Controls;
using Lantedor.Workspace.Services;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Interaction logic for HitItem.xaml
    /// </summary>
    public partial class HitItem : ListBoxItem
    {
        #region Dependency properties

        /// <summary>
        /// Registers ForegroundColor dependency property.
        /// </summary>
        public static readonly DependencyProperty ForegroundColorProperty =
            DependencyProperty.Register("ForegroundColor",
                                        typeof(Brush),
                                        typeof(HitItem),
                                        new UIPropertyMetadata(Brushes.DeepPink));

        #endregion

        #region Private members

        /// <summary>
        /// Pending asynchronous read fetch; it stays null when the read was already cached, and
        /// Cancel then does nothing.
        /// </summary>
        private ICancelAsyncResult m_ar;
        /// <summary>
        /// Frozen foreground brush for the unselected state, built in Initialize from the grayscale
        /// inverse of the hit color.
        /// </summary>
        private Brush m_itemColor;
        private IReadsHitsService m_readsHitsService;
        private IPatrollerWorkspace m_workspace;

        #endregion

        #region Public properties

        /// <summary>
        /// Foreground color of the list box item.
        /// Darker if active; inverted active brush if selected.
        /// </summary>
        public Brush ForegroundColor
        {
            get
            {
                return (Brush)GetValue(ForegroundColorProperty);
            }
            set
            {
                SetValue(ForegroundColorProperty, value);
            }
        }


        /// <summary>
        /// Read-only to callers: only Initialize can set the hit, through the private key.
        /// </summary>
        private static readonly DependencyPropertyKey HitPropertyKey =
            DependencyProperty.RegisterReadOnly("Hit", typeof(Hit), typeof(HitItem), new PropertyMetadata(null));

        /// <summary>
        /// Hit to display.
        /// </summary>
        public Hit Hit
        {
            get { return (Hit)GetValue(HitPropertyKey.DependencyProperty); }
            private set { SetValue(HitPropertyKey, value); }
        }


        private static readonly DependencyPropertyKey ReadPropertyKey =
            DependencyProperty.RegisterReadOnly("Read", typeof(Read), typeof(HitItem), new PropertyMetadata(null));

        /// <summary>
        /// Read to display.
        /// </summary>
        public Read Read
        {
            get { return (Read)GetValue(ReadPropertyKey.DependencyProperty); }
            private set { SetValue(ReadPropertyKey, value); }
        }

        #endregion

        #region Constructors

        public HitItem()
        {
            InitializeComponent();

            // Applies the foreground once on load; otherwise the property keeps its DeepPink
            // default until the first selection change.
            Loaded += OnItemLoaded;
        }

        #endregion

        #region Overrides

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            RefreshForeground();
        }

        protected override void OnUnselected(RoutedEventArgs e)
        {
            base.OnUnselected(e);
            RefreshForeground();
        }

        #endregion

        #region Event handlers

        private void OnItemLoaded(object sender, RoutedEventArgs e)
        {
            RefreshForeground();
        }

        private void OnReadReceived(IAsyncResult ar)
        {
            // EndGetRead completes the fetch begun in Initialize; a null read leaves the property
            // unchanged.
            var read = m_readsHitsService.EndGetRead(ar);
            if (read != null)
            {
                Action a = delegate
                {
                    Read = read;
                };
                // The callback may run off the UI thread, and a dependency property can only be
                // set from the thread that owns the item, so the assignment is queued on its
                // dispatcher.
                this.Dispatcher.BeginInvoke(a);
            }
        }

        #endregion

        #region Public methods

        public void Cancel()
        {
            if (m_ar != null)
                m_ar.Cancel();
        }

        public void Initialize(IPatrollerWorkspace workspace, LightHit hit)
        {
            m_workspace = workspace;
            m_readsHitsService = workspace.Services.Get<IReadsHitsService>();

            Hit = hit;

            //Add opacity effect to the background color.
            var dimmedColor = PatrollerContext.GetHitColorImp(Hit);
            // Alpha is forced to 255 so the background is fully opaque: a dimmed color of (128,
            // 200, 30, 30) becomes (255, 200, 30, 30).
            var opaqueColor = Color.FromArgb(255, dimmedColor.Color.R, dimmedColor.Color.G, dimmedColor.Color.B);
            Brush backgroundBrush = new SolidColorBrush(opaqueColor);
            // A frozen brush is immutable and can be shared across threads.
            backgroundBrush.Freeze();
            Background = backgroundBrush;

            m_itemColor = new SolidColorBrush(opaqueColor.ToGrayscaleInverse());
            m_itemColor.Freeze();

            if (hit.ReadIds.Count > 0)
            {
                // Only the first read is displayed; a hit with no read ids shows none.
                Guid readId = hit.ReadIds[0];

                // Show read image in case it is already cached.
                var read = m_readsHitsService.GetReadFromCache(readId, ImageSizeMode.Normal);
                if (read != null)
                {
                    Read = read;
                }
                else
                {
                    // Start loading the read asynchronously.
                    m_ar = m_readsHitsService.BeginGetRead(readId, ImageSizeMode.Normal, OnReadReceived, null);
                }
            }
        }

        #endregion

        #region Private methods

        private void RefreshForeground()
        {
            // Dropping any local Foreground value lets the styled or inherited one apply again;
            // the selected item gets black text.
            ClearValue(ForegroundProperty);
            ForegroundColor = IsSelected ? Brushes.Black : m_itemColor;
        }

        #endregion
    }
}
