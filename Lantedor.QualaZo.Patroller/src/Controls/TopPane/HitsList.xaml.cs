/*
 * List of hits for the top pane, built on a shared reads/hits list base that takes its inner list
 * box and footer text from this class. The item count is bound to the data context's
 * DisplayedHits. Filter changes launch an asynchronous query whose results are written back to
 * that context on the UI thread. Once the workspace is ready, the HitIdConverter resource receives
 * it so bindings can resolve hit ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Resource.Strings;
using Lantedor.QualaZo.Patroller.Monitors;
using Lantedor.Windows.Controls;
using Lantedor.Sdk;
using Lantedor.QualaZo.Common.Entities;
using Lantedor.Drawing;
using IPatrollerWorkspace = Lantedor.QualaZo.Common.Facades.IPatrollerWorkspace;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Interaction logic for HitsList.xaml
    /// </summary>
    public partial class HitsList : ReadsHitsListBase
    {
        #region Private properties

        protected override string FooterSuffix
        {
            // The lower-cased hits label is used as the footer suffix by the base class.
            get { return Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_HITS.ToLower(); }
        }

        protected override ListBox InternalListBox
        {
            get { return m_lbHits; }
        }

        #endregion

        #region Constructor

        public HitsList()
            : base()
        {
            InitializeComponent();
            BindToDisplayedHits();
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Handle filter change.
        /// </summary>
        protected override void OnFilterChanged()
        {
            // A null or empty filter starts no query and leaves the displayed hits as they are.
            if (Filter != null && Filter.HasValue())
            {
                var query = CreateFilterQuery();

                // Get hits from reads query
                if (SettingsManager.IsRealTimeReadRetentionEnabled)
                {
                    // With real-time read retention on, reads are queried and hits are rebuilt
                    // from them; otherwise hits are queried directly.
                    Patroller.BeginReadQuery(query, OnQueryReadCompleted, null);
                }
                else
                {
                    Patroller.BeginHitQuery(query, OnQueryCompleted, null);
                }
            }
        }

        protected override void OnWorkspaceInitialized(object sender, Lantedor.Workspace.InitializedEventArgs e)
        {
	        base.OnWorkspaceInitialized(sender, e);
            // Converters are wired only once the workspace has initialized; before that,
            // HitIdConverter returns no value.
            InitializeConverters();
        }

        /// <summary>
        /// Lets us scroll horizontally trough the hit list by scrolling the mouse.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void OnHitlistPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scroller = (sender as DependencyObject);
            if (scroller == null)
                return;

            //Find the first scrollviewer of the list
            var scrollViewer = this.FindFirstVisualChildOfType<ScrollViewer>();
            if (scrollViewer == null)
                return;

            //Simulate a horizontal scroll
            if (e.Delta > 0f)
            {
                // A wheel turned up (positive delta) pages right and turned down pages left,
                // turning vertical wheel input into horizontal scrolling.
                scrollViewer.PageRight();
                e.Handled = true;
            }
            else if (e.Delta < 0f)
            {
                scrollViewer.PageLeft();
                e.Handled = true;
            }
            // Marking the event handled in every case that reaches here stops the wheel from also
            // scrolling the list vertically.
            e.Handled = true;
        }

        #endregion

        #region Event handlers

        private void OnQueryCompleted(IAsyncResult ar)
        {
            Action a = delegate
            {
                var context = DataContext as IPatrollerContext;
                if (context != null)
                {
                    // EndHitQuery runs inside the dispatched delegate, on the UI thread; if the
                    // data context is not a patroller context, the query is never ended and its
                    // results are dropped.
                    context.SetDisplayedHits(Patroller.EndHitQuery(ar));
                }
            };

            Dispatcher.BeginInvoke(a);
        }

        private void OnQueryReadCompleted(IAsyncResult ar)
        {
            Action a = delegate
            {
                var context = DataContext as IPatrollerContext;
                if (context != null)
                {
                    context.SetDisplayedHitsFromReads(Patroller.EndReadQuery(ar));
                }
            };

            Dispatcher.BeginInvoke(a);
        }

        #endregion

        #region Initialization methods

        public override void Initialize(Lantedor.Workspace.IWorkspace workspace)
        {
            base.Initialize(workspace);

            // A workspace that is not a patroller workspace is passed on as null.
            m_lbHits.Initialize(workspace as IPatrollerWorkspace);
        }

        //Bind to display hits & listbox SelectedItemKey.
        private void BindToDisplayedHits()
        {
            //Bind to DisplayedHits.
            var itemsCountBinding = new Binding();
            itemsCountBinding.Mode = BindingMode.OneWay;
            itemsCountBinding.Path = new PropertyPath("DisplayedHits.Count");

            // With no source set, the binding reads DisplayedHits.Count from the DataContext, so
            // the count follows whichever context is assigned.
            SetBinding(ItemsCountProperty, itemsCountBinding);
        }

        private void InitializeConverters()
        {
            var converter = Resources["HitIdConverter"] as HitIdConverter;
            if (converter != null)
            {
                // Without this call the converter has no service, and every hit id binding
                // resolves to no value.
                converter.Initialize(Workspace);
            }
        }

        #endregion
    }
}
