using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Mapping.Interface;
using Lantedor.Workspace;

namespace Lantedor.QualaZo.Patroller.Controls.LeftPane
{
    /// <summary>
    /// Base of the read viewer of the left pane: the read (or the hit and its read) on display,
    /// the workspace and its reads/hits service, and the image, print and map handlers that the
    /// viewer's XAML names.
    /// </summary>
    public class PlateViewerBase : UserControl, IDisposable
    {
        public static readonly DependencyProperty ReadProperty =
            DependencyProperty.Register("Read", typeof(Read), typeof(PlateViewerBase), new PropertyMetadata(null, OnReadPropertyChanged));

        public static readonly DependencyProperty HitProperty =
            DependencyProperty.Register("Hit", typeof(LightHit), typeof(PlateViewerBase), new PropertyMetadata(null));

        public static readonly DependencyProperty DisplayedReadProperty =
            DependencyProperty.Register("DisplayedRead", typeof(Read), typeof(PlateViewerBase), new PropertyMetadata(null, OnDisplayedReadPropertyChanged));

        /// <summary>
        /// The read to show; setting it shows it (DisplayedRead) and runs OnReadChanged.
        /// </summary>
        public Read Read
        {
            get { return (Read)GetValue(ReadProperty); }
            set { SetValue(ReadProperty, value); }
        }

        /// <summary>
        /// The hit of the read on display, if the read is shown for a hit. Set it before Read.
        /// </summary>
        public LightHit Hit
        {
            get { return (LightHit)GetValue(HitProperty); }
            set { SetValue(HitProperty, value); }
        }

        /// <summary>
        /// The read on display.
        /// </summary>
        public Read DisplayedRead
        {
            get { return (Read)GetValue(DisplayedReadProperty); }
            private set { SetValue(DisplayedReadProperty, value); }
        }

        public IPatrollerWorkspace Workspace { get; private set; }

        public IReadsHitsService ReadsHitsService { get; private set; }

        /// <summary>
        /// Raised when the context image or the plate image is clicked, for the host to hand on to
        /// the Patroller (IPatroller.LprImageClicked).
        /// </summary>
        public event EventHandler<RoutedEventArgs> ImageClicked;

        public virtual void Initialize(IWorkspace workspace)
        {
            Workspace = workspace as IPatrollerWorkspace;
            if (workspace != null)
            {
                workspace.Initialized += OnWorkspaceInitialized;
            }
        }

        public virtual void Dispose()
        {
            if (Workspace != null)
            {
                Workspace.Initialized -= OnWorkspaceInitialized;
            }
        }

        /// <summary>
        /// True when the read may be deleted: a read is on display and no offload is running.
        /// </summary>
        protected bool CanDeleteRead(Read read)
        {
            return read != null && Workspace?.Patroller != null
                && Workspace.Patroller.OffloadState != PatrollerOffloadStatusType.Started;
        }

        protected virtual void OnWorkspaceInitialized(object sender, InitializedEventArgs e)
        {
            ReadsHitsService = Workspace?.Services.Get<IReadsHitsService>();
        }

        protected virtual void OnReadChanged()
        {
            DisplayedRead = Read;
        }

        protected virtual void OnDisplayedReadChanged()
        {
        }

        protected void OnContextImageClicked(object sender, MouseButtonEventArgs e)
        {
            ImageClicked?.Invoke(this, e);
        }

        protected void OnPlateImageClicked(object sender, RoutedEventArgs e)
        {
            ImageClicked?.Invoke(this, e);
        }

        /// <summary>
        /// Prints the hit, or else the read, on display with the map of the viewer.
        /// </summary>
        protected void OnButtonPrintClicked(object sender, RoutedEventArgs e)
        {
            if (Workspace?.Patroller == null || DisplayedRead == null)
                return;

            var mapImage = (this as ReadViewer)?.GetMapImage();
            if (Hit != null)
            {
                Workspace.Patroller.PrintHit(Hit.Id, mapImage, null);
            }
            else
            {
                Workspace.Patroller.PrintRead(DisplayedRead, mapImage);
            }
        }

        /// <summary>
        /// A press on the mini-map is kept from the engine, so the map does not pan.
        /// </summary>
        protected void OnMapMouseDown(object sender, HandledEventArgs e)
        {
            e.Handled = true;
        }

        protected void OnMapMouseUp(object sender, MapMouseEventArgs e)
        {
        }

        private static void OnReadPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PlateViewerBase)d).OnReadChanged();
        }

        private static void OnDisplayedReadPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((PlateViewerBase)d).OnDisplayedReadChanged();
        }
    }
}
