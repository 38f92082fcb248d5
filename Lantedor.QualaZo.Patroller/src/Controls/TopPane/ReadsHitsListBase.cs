using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// Base of the reads and hits lists of the top pane: the workspace and its Patroller, the
    /// search filter, the item count with its footer, and moving the selection by steps.
    /// </summary>
    public abstract class ReadsHitsListBase : UserControl, IDisposable
    {
        #region Dependency Properties

        public static readonly DependencyProperty ItemsCountProperty =
            DependencyProperty.Register("ItemsCount", typeof(int), typeof(ReadsHitsListBase), new PropertyMetadata(0, OnItemsCountChanged));

        public static readonly DependencyProperty FooterProperty =
            DependencyProperty.Register("Footer", typeof(string), typeof(ReadsHitsListBase), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty CanSelectPreviousProperty =
            DependencyProperty.Register("CanSelectPrevious", typeof(bool), typeof(ReadsHitsListBase), new PropertyMetadata(false));

        public static readonly DependencyProperty CanSelectNextProperty =
            DependencyProperty.Register("CanSelectNext", typeof(bool), typeof(ReadsHitsListBase), new PropertyMetadata(false));

        #endregion

        #region Fields

        private ReadCriteria m_filter;
        private ListBox m_subscribedListBox;

        #endregion

        #region Properties

        public int ItemsCount
        {
            get { return (int)GetValue(ItemsCountProperty); }
            set { SetValue(ItemsCountProperty, value); }
        }

        /// <summary>
        /// Number of items followed by FooterSuffix.
        /// </summary>
        public string Footer
        {
            get { return (string)GetValue(FooterProperty); }
            private set { SetValue(FooterProperty, value); }
        }

        public bool CanSelectPrevious
        {
            get { return (bool)GetValue(CanSelectPreviousProperty); }
            private set { SetValue(CanSelectPreviousProperty, value); }
        }

        public bool CanSelectNext
        {
            get { return (bool)GetValue(CanSelectNextProperty); }
            private set { SetValue(CanSelectNextProperty, value); }
        }

        /// <summary>
        /// The search criteria; setting them runs OnFilterChanged.
        /// </summary>
        public ReadCriteria Filter
        {
            get { return m_filter; }
            set
            {
                m_filter = value;
                OnFilterChanged();
            }
        }

        public IPatrollerWorkspace Workspace { get; private set; }

        public IPatroller Patroller
        {
            get { return Workspace?.Patroller; }
        }

        protected abstract string FooterSuffix { get; }

        protected abstract ListBox InternalListBox { get; }

        #endregion

        #region Public Methods

        public virtual void Initialize(Lantedor.Workspace.IWorkspace workspace)
        {
            Workspace = workspace as IPatrollerWorkspace;
            if (workspace != null)
            {
                workspace.Initialized += OnWorkspaceInitialized;
            }

            m_subscribedListBox = InternalListBox;
            if (m_subscribedListBox != null)
            {
                m_subscribedListBox.SelectionChanged += OnInternalListBoxSelectionChanged;
            }

            UpdateCanSelect();
        }

        /// <summary>
        /// Moves the selection forward by <paramref name="increment"/> items, stopping on the last one.
        /// </summary>
        public void SelectNext(int increment)
        {
            MoveSelection(increment);
        }

        /// <summary>
        /// Moves the selection back by <paramref name="increment"/> items, stopping on the first one.
        /// </summary>
        public void SelectPrevious(int increment)
        {
            MoveSelection(-increment);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Protected Methods

        protected virtual void OnFilterChanged()
        {
        }

        /// <summary>
        /// The read and hit query of the search criteria (Filter, which has a value).
        /// </summary>
        private protected ReadHitQuery CreateFilterQuery()
        {
            var query = new ReadHitQuery();
            if (!String.IsNullOrEmpty(Filter.Plate))
            {
                query.Plate = Filter.Plate;
            }
            if (!String.IsNullOrEmpty(Filter.State))
            {
                query.State = Filter.State;
            }
            // Both means no orientation restriction, so CameraOrientations is left unset.
            if (Filter.CameraOrientation != CameraOrientationType.Both)
            {
                query.CameraOrientations = new List<CameraOrientationType>();
                query.CameraOrientations.Add(Filter.CameraOrientation);
            }
            return query;
        }

        protected virtual void OnWorkspaceInitialized(object sender, Lantedor.Workspace.InitializedEventArgs e)
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Workspace != null)
                {
                    Workspace.Initialized -= OnWorkspaceInitialized;
                }
                if (m_subscribedListBox != null)
                {
                    m_subscribedListBox.SelectionChanged -= OnInternalListBoxSelectionChanged;
                    m_subscribedListBox = null;
                }
            }
        }

        #endregion

        #region Private Methods

        private void MoveSelection(int offset)
        {
            var listBox = InternalListBox;
            if (listBox == null || listBox.Items.Count == 0)
            {
                return;
            }

            int index = Math.Max(0, Math.Min(listBox.Items.Count - 1, listBox.SelectedIndex + offset));
            listBox.SelectedIndex = index;
            listBox.ScrollIntoView(listBox.Items[index]);
            UpdateCanSelect();
        }

        private void UpdateCanSelect()
        {
            var listBox = InternalListBox;
            int count = listBox?.Items.Count ?? 0;
            int index = listBox?.SelectedIndex ?? -1;

            CanSelectPrevious = count > 0 && index > 0;
            CanSelectNext = count > 0 && index < count - 1;
        }

        private void OnInternalListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateCanSelect();
        }

        private static void OnItemsCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ReadsHitsListBase)d;
            list.Footer = $"{e.NewValue} {list.FooterSuffix}";
            list.UpdateCanSelect();
        }

        #endregion
    }
}
