using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Patroller.Pages;
using Lantedor.Workspace;
using System;
using System.Windows;
using System.Windows.Input;

namespace Lantedor.QualaZo.Patroller.Controls.CentralPane
{
    /// <summary>
    /// Interaction logic for TiresSelector.xaml
    /// </summary>
    public partial class TiresSelector
    {
        #region Subtypes

        /// <summary>
        /// Which read has focus, and so which image the editor result goes to.
        /// </summary>
        private enum SelectedRead
        {
            None,
            First,
            Second
        }

        #endregion

        #region Members

        /// <summary>
        /// Identifies the FirstRead dependency property.
        /// </summary>
        public static readonly DependencyPropertyKey FirstReadPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "FirstRead",
                typeof(Read),
                typeof(TiresSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the Hit dependency property.
        /// </summary>
        public static readonly DependencyProperty HitProperty =
            DependencyProperty.Register(
                "Hit",
                typeof(Hit),
                typeof(TiresSelector),
                new PropertyMetadata(null, OnPropertyHitChanged));

        /// <summary>
        /// Identifies the SecondRead dependency property.
        /// </summary>
        public static readonly DependencyPropertyKey SecondReadPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "SecondRead",
                typeof(Read),
                typeof(TiresSelector),
                new PropertyMetadata(null));

        /// <summary>
        /// Identifies the HasValidTireImages dependency property.
        /// </summary>
        public static readonly DependencyPropertyKey HasValidTireImagesPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "HasValidTireImages",
                typeof(bool),
                typeof(TiresSelector),
                new PropertyMetadata(false));

        /// <summary>
        /// Color used for the the border when a read is selected.
        /// </summary>
        private readonly System.Windows.Media.Brush m_borderSelected = System.Windows.Media.Brushes.Yellow;

        /// <summary>
        /// Loaded from resources in Initialize; it stays null until Initialize has run.
        /// </summary>
        private System.Windows.Media.LinearGradientBrush m_borderUnselected;

        private SelectedRead m_selectedRead = SelectedRead.None;

        #endregion


        #region Properties

        /// <summary>
        /// Gets the first read.
        /// </summary>
        public Read FirstRead { get => (Read)GetValue(FirstReadPropertyKey.DependencyProperty); private set => SetValue(FirstReadPropertyKey, value); }

        /// <summary>
        /// Gets and sets the hit.
        /// </summary>
        public Hit Hit { get => (Hit)GetValue(HitProperty); set => SetValue(HitProperty, value); }

        /// <summary>
        /// Gets the QualaZo patroller.
        /// </summary>
        public IPatroller Patroller { get; private set; }

        /// <summary>
        /// Gets the second read.
        /// </summary>
        public Read SecondRead { get => (Read)GetValue(SecondReadPropertyKey.DependencyProperty); private set => SetValue(SecondReadPropertyKey, value); }

        /// <summary>
        /// Gets a value indicating if the image file for the selected read is valid.
        /// </summary>
        public bool HasValidTireImages { get => (bool)GetValue(HasValidTireImagesPropertyKey.DependencyProperty); private set => SetValue(HasValidTireImagesPropertyKey, value); }

        /// <summary>
        /// Gets the workspace.
        /// </summary>
        public IPatrollerWorkspace Workspace { get; private set; }

        #endregion

        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="TiresSelector"/> class.
        /// </summary>
        public TiresSelector()
        {
            InitializeComponent();
        }

        #endregion


        #region Methods

        /// <summary>
        /// Callback invoked when the hit property has changed.
        /// </summary>
        /// <param name="d">The dependency.</param>
        /// <param name="e">change arguments.</param>
        private static void OnPropertyHitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TiresSelector ctl)
            {
                ctl.OnHitChanged();
            }
        }

        /// <summary>
        /// Callback woken when the user click on one of the first tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the mouse event arguments.</param>
        private void OnFirstImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                FirstReadGotFocus();
            }
            else if (e.ClickCount == 2)
            {
                EditFirstImage();
            }
        }

        /// <summary>
        /// Callback woken when a finger press on of the first tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the touch event arguments.</param>
        private void OnFirstImageTouchDown(object sender, TouchEventArgs e)
        {
            FirstReadGotFocus();
        }

        /// <summary>
        /// Callback woken when the user click with stylus on of the first tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the stylus system gesture event.</param>
        private void OnFirstImageStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.Tap)
            {
                FirstReadGotFocus();
            }
            else if (e.SystemGesture == SystemGesture.TwoFingerTap)
            {
                EditFirstImage();
            }
        }

        /// <summary>
        /// Callback invoked when the first read want focus.
        /// </summary>
        /// <param name="sender">the source control.</param>
        /// <param name="e">the routed event args.</param>
        private void OnFirstReadGotFocus(object sender, RoutedEventArgs e)
        {
            FirstReadGotFocus();
        }

        /// <summary>
        /// Callback invoked when the hit has changed.
        /// </summary>
        private void OnHitChanged()
        {
            // The reads are cleared first so that the strips' Read bindings change even if the
            // same reads come back.
            FirstRead = null;
            SecondRead = null;

            // Reset clears the strip selections before the hit's saved images are applied below.
            Reset();

            if (Hit != null)
            {
                if (Hit.Reads.Count > 0)
                {
                    FirstRead = Hit.Reads[0];

                    // A second read is taken only when the hit has exactly two reads.
                    if (Hit.Reads.Count == 2)
                    {
                        SecondRead = Hit.Reads[1];

                    }
                }

                if (Hit.TireImage1 != Guid.Empty)
                {
                    // The saved image may not be in the strip's collection yet; the strip then
                    // keeps both navigation flags false.
                    m_firstImageStrip.CurrentImage = Patroller.GetTireImage(Hit.TireImage1);
                }
                if (Hit.TireImage2 != Guid.Empty)
                {
                    m_secondImageStrip.CurrentImage = Patroller.GetTireImage(Hit.TireImage2);
                }
            }
        }

        /// <summary>
        /// Callback woken when the user click on one of the second tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the mouse event arguments.</param>
        private void OnSecondImageMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 1)
            {
                SecondReadGotFocus();
            }
            else if (e.ClickCount == 2)
            {
                EditSecondImage();
            }
        }

        /// <summary>
        /// Callback woken when a finger press on of the second tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the touch event arguments.</param>
        private void OnSecondImageTouchDown(object sender, TouchEventArgs e)
        {
            SecondReadGotFocus();
        }

        /// <summary>
        /// Callback woken when the user click with stylus on of the second tire image in the non active read.
        /// </summary>
        /// <param name="sender">the control source.</param>
        /// <param name="e">the stylus system gesture event arguments.</param>
        private void OnSecondImageStylusSystemGesture(object sender, StylusSystemGestureEventArgs e)
        {
            if (e.SystemGesture == SystemGesture.Tap)
            {
                SecondReadGotFocus();
            }
            else if (e.SystemGesture == SystemGesture.TwoFingerTap)
            {
                EditSecondImage();
            }
        }

        /// <summary>
        /// Callback invoked when the second read want focus.
        /// </summary>
        /// <param name="sender">the source control.</param>
        /// <param name="e">the routed event args.</param>
        private void OnSecondReadGotFocus(object sender, RoutedEventArgs e)
        {
            SecondReadGotFocus();
        }

        /// <summary>
        /// Callback invoked when the first image selection has changed.
        /// </summary>
        /// <param name="sender">the source.</param>
        /// <param name="e">the event arguments.</param>
        private void OnFirstImageSelectionChanged(object sender, TireImageSelectionEventArgs e)
        {
            // Only an active hit records the selection; an inactive hit keeps its saved images.
            if (Hit != null && Hit.IsActive && e.Image != null)
            {

                // Clearing a strip's selection raises this event with a null image, which the check
                // above skips.
                Hit.TireImage1 = e.Image.Id;
                UpdateHasValidTireImages();

                // Moves the second strip to the same position, but only on its first selection
                // since the last reset.
                m_secondImageStrip.ScrollToIndex(e.ImageIndex);
            }
        }

        /// <summary>
        /// Callback invoked when the second image selection has changed.
        /// </summary>
        /// <param name="sender">the source.</param>
        /// <param name="e">the event arguments.</param>
        private void OnSecondImageSelectionChanged(object sender, TireImageSelectionEventArgs e)
        {
            if (Hit != null && Hit.IsActive && e.Image != null)
            {
                Hit.TireImage2 = e.Image.Id;
                UpdateHasValidTireImages();
            }
        }

        /// <summary>
        /// Callback invoked when the editor page has closed.
        /// </summary>
        /// <param name="sender">the source control.</param>
        /// <param name="e">the event args.</param>
        private void OnPageClosed(object sender, EventArgs e)
        {
            var page = (TireImageEditorPage)sender;

            // Unregister callback
            page.PageClosed -= OnPageClosed;

            // Any focus other than the first read, including None, sends the result to the second
            // image.
            if (m_selectedRead == SelectedRead.First)
            {
                m_firstReadImage.ManipulatedImage = page.ManipulatedBitmap;
            }
            else
            {
                m_secondReadImage.ManipulatedImage = page.ManipulatedBitmap;
            }
        }

        /// <summary>
        /// Initializes the control with a workspace.
        /// </summary>
        /// <param name="workspace">The workspace.</param>
        public void Initialize(IWorkspace workspace)
        {
            Guard.ArgumentNotNull(workspace, nameof(workspace));

            // Unlike TireImagesStrip.Initialize, a workspace of the wrong type throws an
            // InvalidCastException here.
            Workspace = (IPatrollerWorkspace)workspace;
            Patroller = Workspace.Patroller;

            m_firstImageStrip.Initialize(workspace);
            m_secondImageStrip.Initialize(workspace);

            // TryFindResource returns null when the resource is missing, and the unselected border
            // is then left empty.
            m_borderUnselected = (System.Windows.Media.LinearGradientBrush)TryFindResource("InnerBevelGradientBorder");

            m_bdFirstImage.BorderBrush = m_borderSelected;
        }

        /// <summary>
        /// Reset the control.
        /// </summary>
        public void Reset()
        {
            // UpdateHasValidTireImages runs after the strips are cleared, so the flag matches the
            // cleared selection.
            m_firstReadImage.Reset();
            m_secondReadImage.Reset();

            m_firstImageStrip.CurrentImage = null;
            m_secondImageStrip.CurrentImage = null;
            UpdateHasValidTireImages();

            // Focus read 1
            FirstReadGotFocus();
        }

        /// <summary>
        /// Update HasValidTireImages dependency property.
        /// </summary>
        private void UpdateHasValidTireImages()
        {
            HasValidTireImages = m_firstImageStrip.CurrentImage != null && m_secondImageStrip.CurrentImage != null;
        }

        /// <summary>
        /// Focus first read.
        /// </summary>
        private void FirstReadGotFocus()
        {
            m_firstImageStrip.Visibility = Visibility.Visible;
            // Both strips share the same grid cell, so only the focused read's strip is shown.
            m_secondImageStrip.Visibility = Visibility.Hidden;

            m_bdFirstImage.BorderBrush = m_borderSelected;
            m_bdSecondImage.BorderBrush = m_borderUnselected;

            m_selectedRead = SelectedRead.First;
        }

        /// <summary>
        /// Focus second read.
        /// </summary>
        private void SecondReadGotFocus()
        {
            m_firstImageStrip.Visibility = Visibility.Hidden;
            m_secondImageStrip.Visibility = Visibility.Visible;

            m_bdSecondImage.BorderBrush = m_borderSelected;
            m_bdFirstImage.BorderBrush = m_borderUnselected;

            m_selectedRead = SelectedRead.Second;
        }

        /// <summary>
        /// Edit the first image.
        /// </summary>
        private void EditFirstImage()
        {
            // Editing needs a double click or two-finger tap on the read that already has focus
            // and holds an image.
            if (m_selectedRead == SelectedRead.First && m_firstReadImage.OriginalImage != null)
            {
                var pageService = Workspace.Services.Get<IPageService>();
                if (pageService != null)
                {
                    var page = (TireImageEditorPage)pageService.DisplayPage(TaskGuids.Patroller.TireImageEditor, false);
                    page.TireImage = m_firstReadImage.OriginalImage;
                    // The editor goes over the page of this selector, which shows again as the
                    // editor closes. OnPageClosed removes this handler and uses m_selectedRead at
                    // close time to pick the target image.
                    page.PageClosed += OnPageClosed;
                }
            }
        }

        /// <summary>
        /// Edit the second image.
        /// </summary>
        private void EditSecondImage()
        {
            if (m_selectedRead == SelectedRead.Second && m_secondReadImage.OriginalImage != null)
            {
                var pageService = Workspace.Services.Get<IPageService>();
                if (pageService != null)
                {
                    var page = (TireImageEditorPage)pageService.DisplayPage(TaskGuids.Patroller.TireImageEditor, false);
                    page.TireImage = m_secondReadImage.OriginalImage;
                    page.PageClosed += OnPageClosed;
                }
            }
        }

        #endregion
    }
}
