using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Lantedor.QualaZo.Common.Diagnostics;
using Lantedor.QualaZo.Common.Diagnostics.Audit;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.QualaZo.Patroller.Common.Tasks;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.QualaZo.Patroller.Pages;
namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Interaction logic for ReadHitListOverlay.xaml
    /// </summary>
    public partial class ReadHitListOverlay : UserControl, IDisposable
    {
        /// <summary>
        /// Dependency property for whether the user can select the next read
        /// </summary>
        public static readonly DependencyProperty CanSelectNextItemProperty = DependencyProperty.Register("CanSelectNextItem", typeof(bool), typeof(ReadHitListOverlay), new PropertyMetadata(false));

        /// <summary>
        /// Dependency property for whether the user can select the previous read
        /// </summary>
        public static readonly DependencyProperty CanSelectPreviousItemProperty = DependencyProperty.Register("CanSelectPreviousItem", typeof(bool), typeof(ReadHitListOverlay), new PropertyMetadata(false));

        /// <summary>
        /// Dependency property for whether the user can show due reads
        /// </summary>
        public static readonly DependencyProperty CanShowDueProperty = DependencyProperty.Register("CanShowDue", typeof(bool), typeof(ReadHitListOverlay), new UIPropertyMetadata(false));

        /// <summary>
        /// Dependency property for whether the container control is expanded
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(ReadHitListOverlay), new PropertyMetadata(true, OnPropertyIsExpandedChanged));

        /// <summary>
        /// Dependency property for whether the current patroller supports hits or not
        /// </summary>
        public static readonly DependencyProperty SupportHitsProperty = DependencyProperty.Register("SupportHits", typeof(bool), typeof(ReadHitListOverlay), new UIPropertyMetadata(true));

        /// <summary>
        /// Key to dependency property <see cref="Workspace"/>.
        /// </summary>
        private static readonly DependencyPropertyKey WorkspacePropertyKey = DependencyProperty.RegisterReadOnly("Workspace", typeof(IPatrollerWorkspace), typeof(ReadHitListOverlay), null);

        /// <summary>
        /// Timer for scrolling faster when a scroll button is pressed
        /// </summary>
        private readonly DispatcherTimer m_scrollIncrementTimer;

        /// <summary>
        /// The number of reads or hits the list will be scrolled by clicking on previous and next
        /// </summary>
        private int m_scrollIncrement = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadHitListOverlay"/> class.
        /// </summary>
        public ReadHitListOverlay()
        {
            InitializeComponent();
            // The timer starts disabled and is only enabled while a scroll button is held; every
            // 2.5 s it multiplies the step while the button stays pressed.
            m_scrollIncrementTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(2500), DispatcherPriority.Normal, OnScrollIncrementTimerTick, Dispatcher)
            {
                IsEnabled = false
            };
            // Clipping is turned off on load rather than here because the named parts are only
            // usable once the template is in the tree.
            Loaded += OnLoaded;
        }

        /// <summary>
        /// Gets or sets whether the user can select the next read.
        /// </summary>
        public bool CanSelectNextItem
        {
            get { return (bool)GetValue(CanSelectNextItemProperty); }
            set { SetValue(CanSelectNextItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the user can select the previous read.
        /// </summary>
        public bool CanSelectPreviousItem
        {
            get { return (bool)GetValue(CanSelectPreviousItemProperty); }
            set { SetValue(CanSelectPreviousItemProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the user can show due reads.
        /// </summary>
        public bool CanShowDue
        {
            get { return (bool)GetValue(CanShowDueProperty); }
            set { SetValue(CanShowDueProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the container control is expanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return (bool)GetValue(IsExpandedProperty); }
            set { SetValue(IsExpandedProperty, value); }
        }

        /// <summary>
        /// Gets or sets whether the current patroller supports hits or not.
        /// </summary>
        public bool SupportHits
        {
            get { return (bool)GetValue(SupportHitsProperty); }
            set { SetValue(SupportHitsProperty, value); }
        }

        /// <summary>
        /// Gets an instance of the current patroller workspace.
        /// </summary>
        public IPatrollerWorkspace Workspace
        {
            get { return (IPatrollerWorkspace)GetValue(WorkspacePropertyKey.DependencyProperty); }
            private set { SetValue(WorkspacePropertyKey, value); }
        }

        /// <summary>
        /// Releases resources held by this instance.
        /// </summary>
        public void Dispose()
        {
            // The handler must be removed from the same DataContext it was added to in Initialize;
            // if DataContext changed in between, the original subscription stays alive.
            var isFilteredProperty = DependencyPropertyDescriptor.FromProperty(PatrollerContext.IsFilteredProperty, typeof(PatrollerContext));
            if (isFilteredProperty != null)
            {
                isFilteredProperty.RemoveValueChanged(DataContext, OnIsFilteredChanged);
            }
            // The lists are disposed and nulled so a second Dispose does nothing for them.
            if (m_hitsList != null)
            {
                m_hitsList.Dispose();
                m_hitsList = null;
            }
            if (m_readsList != null)
            {
                m_readsList.Dispose();
                m_readsList = null;
            }
            // Unsubscribing relies on Workspace still being set; it is never cleared here, so a
            // repeat call only detaches handlers again.
            UnsubscribePatroller();
            UnsubscribeWorkspace();
        }

        /// <summary>
        /// Called when the button 'Go live' is clicked. Tell the view we are live.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonGoLiveClick(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is IPatrollerContext patrollerContext))
            {
                return;
            }
            // The log runs after the context check, so clicks with no patroller context are
            // neither logged nor acted on.
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Go live' button clicked.");
            patrollerContext.IsLive = true;
            e.Handled = true;
        }

        /// <summary>
        /// Called when the 'Next' button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonNextClicked(object sender, RoutedEventArgs e)
        {
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Next' button clicked.");
            SelectNextItem();
        }

        /// <summary>
        /// Called when mouse left button is down on the 'Scroll down' buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonPreviewScrollDown(object sender, MouseButtonEventArgs e)
        {
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Scroll down' button clicked.");
            // Each new press restarts at a step of one so a previous long press does not carry
            // over its large step.
            m_scrollIncrement = 1;
            m_scrollIncrementTimer.IsEnabled = true;
        }

        /// <summary>
        /// Called when mouse left button is up on the 'Scroll up' buttons.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonPreviewScrollUp(object sender, MouseButtonEventArgs e)
        {
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Scroll up' button clicked.");
            // Stopping the timer leaves m_scrollIncrement as it was; the next press resets it to
            // one.
            m_scrollIncrementTimer.IsEnabled = false;
        }

        /// <summary>
        /// Called when the 'Previous' button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonPreviousClicked(object sender, RoutedEventArgs e)
        {
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Previous' button clicked.");
            SelectPreviousItem();
        }

        /// <summary>
        /// Called when the 'Review' button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonReviewClicked(object sender, RoutedEventArgs e)
        {
            var patrollerContext = DataContext as IPatrollerContext;
            if (patrollerContext != null)
            {
                MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Review' button clicked.");
                patrollerContext.ShowPendingHits = false;
            }
        }

        /// <summary>
        /// Called when the 'Search' button is clicked. If data is filtered, the user want to clear the filter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonSearchClicked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is IPatrollerContext patrollerContext))
            {
                return;
            }
            // The same button toggles: when filtered it clears the filter, otherwise it opens the
            // search page.
            var buttonTitle = patrollerContext.IsFiltered ? "Clear" : "Search";
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} '{buttonTitle}' button clicked.");
            if (patrollerContext.IsFiltered)
            {
                // Setting IsFiltered to false raises OnIsFilteredChanged, which is what actually
                // removes the list filters.
                patrollerContext.IsFiltered = false;
                return;
            }
            var pageService = Workspace.Services.Get<IPageService>();
            if (pageService == null)
            {
                return;
            }
            var page = pageService.DisplayPage(TaskGuids.Patroller.SearchReviews) as SearchReviewsPresenter;
            if (page == null)
            {
                return;
            }
            // ShowDialog returns a nullable bool, so cancel and closed-without-result both skip
            // filtering.
            if (page.ShowDialog() == true)
            {
                MessageManager.This.PostDebug("Patroller", $"{Workspace.Mode} filter criteria are: Plate='{page.Plate}', State='{page.State}', Orientation='{page.Orientation}'.");
                var criteria = new ReadCriteria(page.Plate, page.State, page.Orientation);
                // Only the list for the current mode gets the criteria; any other mode filters
                // nothing but still marks the context filtered and audits the search.
                switch (Workspace.Mode)
                {
                    case PatrollerMode.Reads:
                        m_readsList.Filter = criteria;
                        break;
                    case PatrollerMode.Hits:
                        m_hitsList.Filter = criteria;
                        break;
                }
                // IsFiltered is set after the filter so the search button image switches only once
                // criteria are applied.
                patrollerContext.IsFiltered = true;
                // The audit entry records the plate, state and camera side exactly as entered,
                // including null or empty values.
                Workspace.Patroller.Log(Enum.GetName(typeof(AuditTrailActionType), AuditTrailActionType.AdvancedSearch), new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "PlateNumber", page.Plate },
                    { "PlateState", page.State },
                    { "CameraOrientationType", Enum.GetName(typeof(CameraOrientationType), page.Orientation) }
                });
            }
        }

        /// <summary>
        /// Called when the 'Show due' button is clicked. The Patroller shows or hides the due reads,
        /// and the context follows its ShowDueReadsChanged event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnButtonShowDueClicked(object sender, RoutedEventArgs e)
        {
            if (!(DataContext is IPatrollerContext patrollerContext))
            {
                return;
            }
            MessageManager.This.PostInfo("User Action", $"{Workspace.Mode} 'Show due' button clicked.");
            if (patrollerContext.ShowDueReads)
            {
                Workspace.Patroller.HideDueReads();
            }
            else
            {
                Workspace.Patroller.ShowDueReads();
            }
        }

        /// <summary>
        /// Called when the filtered state of the context has changed. Clears the filters when data is no longer filtered.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnIsFilteredChanged(object sender, EventArgs e)
        {
            var patrollerContext = DataContext as IPatrollerContext;
            // Filters are cleared only on the transition to unfiltered; becoming filtered is
            // handled by the search click itself.
            if (patrollerContext != null && !patrollerContext.IsFiltered)
            {
                ClearFilter();
            }
        }

        /// <summary>
        /// Called when the control is loaded to prevent the buttons from being clipped when and transition is executed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            m_body.ClipToBounds = false;
            m_grid.ClipToBounds = false;
        }

        /// <summary>
        /// Called when the patroller has logged on.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPatrollerLoggedOn(object sender, EventArgs e)
        {
            UpdateCanShowDue();
        }

        /// <summary>
        /// Called when the patroller has parsed a permit.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPatrollerPermitParsed(object sender, EventArgs e)
        {
            UpdateCanShowDue();
        }

        /// <summary>
        /// Called every timer tick to increment scroll increment the longer a button is pressed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnScrollIncrementTimerTick(object sender, EventArgs e)
        {
            // The step grows tenfold per tick while a button stays pressed: 1, 10, 100, 1000 after
            // 2.5, 5 and 7.5 s. It stops growing once another tenfold step would overflow int.
            m_scrollIncrement = m_buttonPrevious.IsPressed || m_buttonNext.IsPressed ? (m_scrollIncrement <= int.MaxValue / 10 ? m_scrollIncrement * 10 : m_scrollIncrement) : 1;
        }

        /// <summary>
        /// Called when workspace's mode has changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnWorkspaceModeChanged(object sender, EventArgs e)
        {
            UpdateCanSelectPreviousNextItem();
        }

        /// <summary>
        /// Switch to live mode
        /// </summary>
        public void GoLive()
        {
            var patrollerContext = DataContext as IPatrollerContext;
            if (patrollerContext == null)
            {
                return;
            }
            patrollerContext.IsLive = true;
        }

        /// <summary>
        /// Initializes the view with the host and data provider.
        /// </summary>
        /// <param name="workspace"></param>
        public void Initialize(Lantedor.Workspace.IWorkspace workspace)
        {
            // The cast throws if the workspace is not a patroller workspace, before any list or
            // subscription is set up.
            Workspace = (IPatrollerWorkspace)workspace;
            m_readsList.Initialize(workspace);
            m_hitsList.Initialize(workspace);
            // Bindings and the Show Due state are computed before subscribing, so events arriving
            // later only refresh them.
            UpdateCanSelectPreviousNextItem();
            UpdateCanShowDue();
            SubscribeWorkspace();
            SubscribePatroller();
            // A property descriptor is used because IsFiltered is a dependency property with no
            // CLR change event; the handler is attached to whatever DataContext is at this moment.
            var isFilteredProperty = DependencyPropertyDescriptor.FromProperty(PatrollerContext.IsFilteredProperty, typeof(PatrollerContext));
            if (isFilteredProperty != null)
            {
                isFilteredProperty.AddValueChanged(DataContext, OnIsFilteredChanged);
            }
            SupportHits = Workspace.Patroller.SupportsHits;
        }

        /// <summary>
        /// Select the next read/hit (depending on the mode).
        /// </summary>
        public void SelectNextItem()
        {
            // Modes other than Reads and Hits ignore the request.
            if (Workspace.Mode == PatrollerMode.Reads)
            {
                m_readsList.SelectNext(m_scrollIncrement);
            }
            else if (Workspace.Mode == PatrollerMode.Hits)
            {
                m_hitsList.SelectNext(m_scrollIncrement);
            }
        }

        /// <summary>
        /// Select the previous read/hit (depending on the mode).
        /// </summary>
        public void SelectPreviousItem()
        {
            if (Workspace.Mode == PatrollerMode.Reads)
            {
                m_readsList.SelectPrevious(m_scrollIncrement);
            }
            else if (Workspace.Mode == PatrollerMode.Hits)
            {
                m_hitsList.SelectPrevious(m_scrollIncrement);
            }
        }

        /// <summary>
        /// Called when property <see cref="IsExpanded"/> has changed.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnPropertyIsExpandedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ReadHitListOverlay control)
            {
                control.OnIsExpandedChanged();
            }
        }

        /// <summary>
        /// Clear the current filters.
        /// </summary>
        private void ClearFilter()
        {
            // Both lists are cleared regardless of mode so a filter set in one mode does not
            // linger after switching.
            if (!(DataContext is IPatrollerContext))
            {
                return;
            }
            m_readsList.Filter = null;
            m_hitsList.Filter = null;
        }

        /// <summary>
        /// Fires when property <see cref="IsExpanded"/> has changed.
        /// </summary>
        private void OnIsExpandedChanged()
        {
        }

        /// <summary>
        /// Subscribe to patroller events.
        /// </summary>
        private void SubscribePatroller()
        {
            if (Workspace != null)
            {
                Workspace.Patroller.LoggedOn += OnPatrollerLoggedOn;
                Workspace.Patroller.PermitParsed += OnPatrollerPermitParsed;
            }
        }

        /// <summary>
        /// Subscribe to workspace events.
        /// </summary>
        private void SubscribeWorkspace()
        {
            if (Workspace != null)
            {
                Workspace.ModeChanged += OnWorkspaceModeChanged;
            }
        }

        /// <summary>
        /// Unsubscribe to patroller events.
        /// </summary>
        private void UnsubscribePatroller()
        {
            if (Workspace != null)
            {
                Workspace.Patroller.LoggedOn -= OnPatrollerLoggedOn;
                Workspace.Patroller.PermitParsed -= OnPatrollerPermitParsed;
            }
        }

        /// <summary>
        /// Unsubscribe to workspace events.
        /// </summary>
        private void UnsubscribeWorkspace()
        {
            if (Workspace != null)
            {
                Workspace.ModeChanged -= OnWorkspaceModeChanged;
            }
        }

        /// <summary>
        /// Update buttons according to the workspace mode.
        /// </summary>
        private void UpdateCanSelectPreviousNextItem()
        {
            // Old bindings are removed first so the buttons follow only the list of the current
            // mode; in any other mode both properties fall back to false.
            BindingOperations.ClearBinding(this, CanSelectPreviousItemProperty);
            BindingOperations.ClearBinding(this, CanSelectNextItemProperty);
            var canSelectPrevious = new Binding();
            var canSelectNext = new Binding();
            if (Workspace.Mode == PatrollerMode.Reads)
            {
                canSelectPrevious.Source = m_readsList;
                canSelectPrevious.Path = new PropertyPath(ReadsHitsListBase.CanSelectPreviousProperty);
                canSelectPrevious.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(this, CanSelectPreviousItemProperty, canSelectPrevious);
                canSelectNext.Source = m_readsList;
                canSelectNext.Path = new PropertyPath(ReadsHitsListBase.CanSelectNextProperty);
                canSelectNext.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(this, CanSelectNextItemProperty, canSelectNext);
            }
            else if (Workspace.Mode == PatrollerMode.Hits)
            {
                canSelectPrevious.Source = m_hitsList;
                canSelectPrevious.Path = new PropertyPath(ReadsHitsListBase.CanSelectPreviousProperty);
                canSelectPrevious.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(this, CanSelectPreviousItemProperty, canSelectPrevious);
                canSelectNext.Source = m_hitsList;
                canSelectNext.Path = new PropertyPath(ReadsHitsListBase.CanSelectNextProperty);
                canSelectNext.Mode = BindingMode.OneWay;
                BindingOperations.SetBinding(this, CanSelectNextItemProperty, canSelectNext);
            }
        }

        /// <summary>
        /// Update 'Show Due' button.
        /// </summary>
        private void UpdateCanShowDue()
        {
            // Patroller events may arrive off the UI thread, and CanShowDue is a dependency
            // property that must be set on the dispatcher thread.
            void PFunc()
            {
                CanShowDue = Workspace.Patroller.IsOvertimeEnabled && Workspace.Patroller.SupportsOvertime;
            }
            // On the UI thread the value is set at once; otherwise it is queued and applied later.
            if (System.Windows.Application.Current.Dispatcher.CheckAccess() == true)
            {
                PFunc();
                return;
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)PFunc);
        }
    }
}
