namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    using Lantedor.QualaZo.Common.Enumerations;
    using Lantedor.QualaZo.Common.Facades;
    using Lantedor.QualaZo.Patroller.Common;
    using Lantedor.QualaZo.Patroller.Common.Query;
    using Lantedor.Workspace;
    using Lantedor.Windows.Controls;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// Interaction logic for TireImagesStrip.xaml
    /// </summary>
    public partial class TireImagesStrip : UserControl
    {
        /// <summary>
        /// Identifies the CanSelectNextImage dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey CanSelectNextImagePropertyKey =
            DependencyProperty.RegisterReadOnly(
                "CanSelectNextImage",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the CanSelectPreviousImage dependency property.
        /// </summary>
        private static readonly DependencyPropertyKey CanSelectPreviousImagePropertyKey =
            DependencyProperty.RegisterReadOnly(
                "CanSelectPreviousImage",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the CurrentImage dependency property.
        /// </summary>
        public static readonly DependencyProperty CurrentImageProperty =
            DependencyProperty.Register(
                "CurrentImage",
                typeof(ImageWithId),
                typeof(TireImagesStrip),
                new PropertyMetadata(null, OnPropertyCurrentImageChanged));

        /// <summary>
        /// Identifies the DisplayDebugData dependency property.
        /// </summary>
        public static readonly DependencyPropertyKey DisplayDebugDataPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "DisplayDebugData",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the EnableQuerying dependency property.
        /// </summary>
        public static readonly DependencyProperty EnableQueryingProperty =
            DependencyProperty.Register(
                "EnableQuerying",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false, OnPropertyEnableQueryingChanged));

        /// <summary>
        /// Identifies the IsQuerying dependency property key.
        /// </summary>
        private static readonly DependencyPropertyKey IsQueryingPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "IsQuerying",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the IsReadOnly dependency property.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(
                "IsReadOnly",
                typeof(bool),
                typeof(TireImagesStrip),
                new PropertyMetadata(false));

        /// <summary>
        /// Identifies the Read dependency property.
        /// </summary>
        public static readonly DependencyProperty ReadProperty =
            DependencyProperty.Register(
                "Read",
                typeof(Read),
                typeof(TireImagesStrip),
                new PropertyMetadata(null, OnPropertyReadChanged));

        /// <summary>
        /// Identifies the SelectedTireId dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectedTireIdProperty =
            DependencyProperty.Register(
                "SelectedTireId",
                typeof(Guid),
                typeof(TireImagesStrip),
                new PropertyMetadata(Guid.Empty));

        /// <summary>
        /// Tire images items.
        /// </summary>
        private readonly ObservableCollection<ImageWithId> m_imagesCollection = new ObservableCollection<ImageWithId>();

        /// <summary>
        /// Current tire image query.
        /// </summary>
        private IAsyncResult m_currentQuery;

        /// <summary>
        /// Index of the image last selected by navigation, or -1 when none is; ScrollToIndex acts
        /// only while it is -1, so the first strip can push its index to the second strip just
        /// once.
        /// </summary>
        private int m_currrentImageIndex = -1;

        /// <summary>
        /// Initializes a new instance of the <see cref="TireImagesStrip"/> class.
        /// </summary>
        public TireImagesStrip()
        {
            // The XAML binds ImagesCollection and CurrentImage by element name, so the dependency
            // properties above must be registered before this runs.
            InitializeComponent();
        }

        /// <summary>
        /// Event raised when the current image change.
        /// </summary>
        public event EventHandler<TireImageSelectionEventArgs> ImageSelectionChanged;

        /// <summary>
        /// Gets a value indicating if button next is enabled.
        /// </summary>
        public bool CanSelectNextImage
        {
            get => (bool)GetValue(CanSelectNextImagePropertyKey.DependencyProperty);
            private set => SetValue(CanSelectNextImagePropertyKey, value);
        }

        /// <summary>
        /// Gets a value indicating if button previous is enabled.
        /// </summary>
        public bool CanSelectPreviousImage
        {
            get => (bool)GetValue(CanSelectPreviousImagePropertyKey.DependencyProperty);
            private set => SetValue(CanSelectPreviousImagePropertyKey, value);
        }

        /// <summary>
        /// Gets and sets the currently selected image.
        /// </summary>
        public ImageWithId CurrentImage
        {
            get => (ImageWithId)GetValue(CurrentImageProperty);
            set => SetValue(CurrentImageProperty, value);
        }

        /// <summary>
        /// Gets a value indicating if the debug data should be displayed.
        /// </summary>
        public bool DisplayDebugData
        {
            get => (bool)GetValue(DisplayDebugDataPropertyKey.DependencyProperty);
            private set => SetValue(DisplayDebugDataPropertyKey, value);
        }

        /// <summary>
        /// Gets or sets a value indicating if the query is enabled.
        /// </summary>
        public bool EnableQuerying
        {
            get => (bool)GetValue(EnableQueryingProperty);
            set => SetValue(EnableQueryingProperty, value);
        }

        /// <summary>
        /// Gets the tire images.
        /// </summary>
        public ReadOnlyObservableCollection<ImageWithId> ImagesCollection => new ReadOnlyObservableCollection<ImageWithId>(m_imagesCollection);

        /// <summary>
        /// Gets a value indicating if we are querying the tire images.
        /// </summary>
        public bool IsQuerying
        {
            get => (bool)GetValue(IsQueryingPropertyKey.DependencyProperty);
            private set => SetValue(IsQueryingPropertyKey, value);
        }

        /// <summary>
        /// Gets or sets a value indicating whether the control is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get => (bool)GetValue(IsReadOnlyProperty);
            set => SetValue(IsReadOnlyProperty, value);
        }

        /// <summary>
        /// Gets the QualaZo patroller.
        /// </summary>
        public IPatroller Patroller { get; private set; }

        /// <summary>
        /// Gets and sets the read to display.
        /// </summary>
        public Read Read
        {
            get => (Read)GetValue(ReadProperty);
            set => SetValue(ReadProperty, value);
        }

        /// <summary>
        /// Gets or sets the id of the selected tire.
        /// </summary>
        public Guid SelectedTireId
        {
            get => (Guid)GetValue(SelectedTireIdProperty);
            set => SetValue(SelectedTireIdProperty, value);
        }

        /// <summary>
        /// Gets the QualaZo patroller workspace.
        /// </summary>
        public IPatrollerWorkspace Workspace { get; private set; }

        /// <summary>
        /// Callback invoked when the current image has changed.
        /// </summary>
        /// <param name="d">The dependency.</param>
        /// <param name="e">The arguments.</param>
        private static void OnPropertyCurrentImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TireImagesStrip ctl)
            {
                ctl.OnCurrentImageChanged();
            }
        }

        /// <summary>
        /// Callback invoked when the query is enabled/disable.
        /// </summary>
        /// <param name="d">The dependency.</param>
        /// <param name="e">The arguments.</param>
        private static void OnPropertyEnableQueryingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TireImagesStrip ctl)
            {
                ctl.OnEnableQueryingChanged();
            }
        }

        /// <summary>
        /// Callback invoked when the read has changed.
        /// </summary>
        /// <param name="d">The dependency.</param>
        /// <param name="e">The arguments.</param>
        private static void OnPropertyReadChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TireImagesStrip ctl)
            {
                ctl.OnReadChanged();
            }
        }

        /// <summary>
        /// Callback method to handle when key are pressed down.
        /// </summary>
        /// <param name="e">The key event arguments.</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // True only when Shift and Control are both held and no other modifier is.
            bool shiftAndControlPressed = e.KeyboardDevice.Modifiers == (ModifierKeys.Shift | ModifierKeys.Control);

            //Extra debug info.
            DisplayDebugData = shiftAndControlPressed && e.Key == Key.G;
        }

        /// <summary>
        /// Callback method to handle when key are up.
        /// </summary>
        /// <param name="e">The key event arguments.</param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            //Remove extra debug info.
            DisplayDebugData = false;
        }

        /// <summary>
        /// Callback when button next is clicked.
        /// </summary>
        /// <param name="sender">the button.</param>
        /// <param name="e">the routed event args.</param>
        private void OnButtonNextClicked(object sender, RoutedEventArgs e)
        {
            // Retrieve the internal ListBoxScrollViewer
            if (!(m_listbox.FindFirstVisualChildOfType<ScrollViewer>() is ScrollViewer svInternalListBox))
            {
                // Without an internal ScrollViewer there is nothing to page, and the click is left
                // unhandled.
                return;
            }

            // Scroll to the next page
            svInternalListBox.PageRight();

            // Marking the click handled stops it from bubbling to the parent selector's mouse
            // handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Callback when button previous is clicked.
        /// </summary>
        /// <param name="sender">the button.</param>
        /// <param name="e">the routed event args.</param>
        private void OnButtonPreviousClicked(object sender, RoutedEventArgs e)
        {
            // Retrieve the internal ListBoxScrollViewer
            if (!(m_listbox.FindFirstVisualChildOfType<ScrollViewer>() is ScrollViewer svInternalListBox))
            {
                return;
            }

            // Scroll to the previous page
            svInternalListBox.PageLeft();

            e.Handled = true;
        }

        /// <summary>
        /// Callback method when the current image has changed.
        /// </summary>
        private void OnCurrentImageChanged()
        {
            if (CurrentImage == null)
            {
                // Clearing the selection re-arms ScrollToIndex, and both navigation flags fall
                // back to their default of false.
                m_currrentImageIndex = -1;
                ClearValue(CanSelectPreviousImagePropertyKey);
                ClearValue(CanSelectNextImagePropertyKey);
                return;
            }

            int imageIndex = m_imagesCollection.IndexOf(CurrentImage);
            // Only the first selection after a reset is recorded here; later changes record the
            // index in ScrollNext, ScrollPrevious or ScrollToIndex.
            if (m_currrentImageIndex == -1 && imageIndex > -1)
            {
                m_currrentImageIndex = imageIndex;
            }
            if (imageIndex >= 0)
            {
                CanSelectPreviousImage = imageIndex > 0;
                // With 3 images, index 0 gives previous false and next true, and index 2 gives
                // previous true and next false.
                CanSelectNextImage = imageIndex < m_imagesCollection.Count - 1;
            }
            else
            {
                // An image that is not in the collection, such as one set from a hit before the
                // query returns, leaves both flags false.
                ClearValue(CanSelectPreviousImagePropertyKey);
                ClearValue(CanSelectNextImagePropertyKey);
            }

            // Raised even when the image is not in the collection, in which case the index is -1.
            ImageSelectionChanged?.Invoke(this, new TireImageSelectionEventArgs(CurrentImage, imageIndex));
        }

        /// <summary>
        /// Callback method when the query is enabled/disabled.
        /// </summary>
        private void OnEnableQueryingChanged()
        {
            UpdateTires();
        }

        /// <summary>
        /// Callback method when the current read has changed.
        /// </summary>
        private void OnReadChanged()
        {
            UpdateTires();
        }


        /// <summary>
        /// Callback method when tire query has completed.
        /// </summary>
        private void OnTireImageQueryCompleted(IAsyncResult ar)
        {
            //We only process the last query
            if (ar == m_currentQuery)
            {
                // The query completes on a callback thread, so the collection and IsQuerying are
                // changed only through the dispatcher.
                Action action = () =>
                {
                    if (ar != m_currentQuery)
                    {
                        return;
                    }

                    //Get tire images from cache
                    var images = GetImagesForQuery(ar);
                    // Clear then add one by one, so the bound ListBox sees every change.
                    m_imagesCollection.Clear();
                    foreach (var image in images)
                    {
                        m_imagesCollection.Add(image);
                    }

                    IsQuerying = false;
                };

                Dispatcher.BeginInvoke(action);
            }
        }

        /// <summary>
        /// Initializes the control with a workspace.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        public void Initialize(IWorkspace workspace)
        {
            if (!(workspace is IPatrollerWorkspace patrollerWorkspace))
            {
                // A null workspace and a workspace of the wrong type both end up here.
                throw new ArgumentNullException();
            }

            Workspace = patrollerWorkspace;
            Patroller = Workspace.Patroller;
        }

        /// <summary>
        /// Scroll to next tire image.
        /// </summary>
        public void ScrollNext()
        {
            //Get the current index
            var currentIndex = m_imagesCollection.IndexOf(CurrentImage);
            // With no current image IndexOf gives -1, so the next image is the first one.
            if (currentIndex < m_imagesCollection.Count - 1)
            {
                //Scroll to next image
                currentIndex++;
                m_currrentImageIndex = currentIndex;
                CurrentImage = m_imagesCollection[currentIndex];

                if (CurrentImage != null)
                {
                    m_listbox.ScrollIntoView(CurrentImage);
                }
            }
        }

        /// <summary>
        /// Scroll to previous tire image.
        /// </summary>
        public void ScrollPrevious()
        {
            //Get the current index
            var currentIndex = m_imagesCollection.IndexOf(CurrentImage);
            // With no current image, or the first one selected, nothing happens.
            if (currentIndex > 0)
            {
                //Scroll to previous image
                currentIndex--;
                m_currrentImageIndex = currentIndex;
                CurrentImage = m_imagesCollection[currentIndex];

                if (CurrentImage != null)
                {
                    m_listbox.ScrollIntoView(CurrentImage);
                }
            }
        }

        internal void ScrollToIndex(int imageIndex)
        {
            // Does nothing once an index has been recorded, or when the index is outside the
            // loaded images, for example before the query has returned.
            if (m_currrentImageIndex == -1 && imageIndex > -1 && imageIndex < m_imagesCollection.Count)
            {
                m_currrentImageIndex = imageIndex;
                CurrentImage = m_imagesCollection[m_currrentImageIndex];
                if (CurrentImage != null)
                {
                    m_listbox.ScrollIntoView(CurrentImage);
                }

                // Raised here as well as by the CurrentImage change callback, so handlers can get
                // this selection twice.
                ImageSelectionChanged?.Invoke(this, new TireImageSelectionEventArgs(CurrentImage, m_currrentImageIndex));
            }
        }

        /// <summary>
        /// ImageInfo timestamp comparer.
        /// </summary>
        private static int ImageTimestampComparer(ImageWithId x, ImageWithId y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            if (x == null)
            {
                return -1;
            }
            if (y == null)
            {
                return 1;
            }

            // Earlier timestamps sort first; equal timestamps give 0.
            return x.Timestamp.CompareTo(y.Timestamp);
        }

        /// <summary>
        /// ImageInfo reverse tz timestamp comparer.
        /// </summary>
        private static int ImageReverseTimestampComparer(ImageWithId x, ImageWithId y)
        {
            return ImageTimestampComparer(y, x);
        }

        /// <summary>
        /// Get the images for the query.
        /// </summary>
        private IEnumerable<ImageWithId> GetImagesForQuery(IAsyncResult ar)
        {
            var images = new List<ImageWithId>();

            var imageInfos = Patroller.EndTireImageQuery(ar);
            if (imageInfos != null)
            {
                // The capacity is set in advance to avoid regrowing the list while it is filled.
                images.Capacity = imageInfos.Count;
                foreach (var guid in imageInfos)
                {
                    var image = Patroller.GetTireImage(guid);
                    images.Add(image);
                }
            }

            //Sort the images by timestamp according to the camera orientation
            if (Read.CameraOrientation == CameraOrientationType.FrontCenter || Read.CameraOrientation == CameraOrientationType.RightFront)
            {
                images.Sort(ImageTimestampComparer);
            }
            else if (Read.CameraOrientation == CameraOrientationType.RearCenter || Read.CameraOrientation == CameraOrientationType.RightRear)
            {
                images.Sort(ImageReverseTimestampComparer);
            }

            return images;
        }

        /// <summary>
        /// Update the tires.
        /// </summary>
        private void UpdateTires()
        {
            // A read-only strip keeps its images and never starts a query.
            if (IsReadOnly)
            {
                return;
            }

            m_imagesCollection.Clear();
            m_currentQuery = null;
            IsQuerying = false;

            if (EnableQuerying && Read != null)
            {
                // The stored handle lets OnTireImageQueryCompleted drop the results of older
                // queries.
                m_currentQuery = Patroller.BeginTireImageQuery(new TireImagesQuery(Read), OnTireImageQueryCompleted, null);
                IsQuerying = true;
            }
        }

    }
}
