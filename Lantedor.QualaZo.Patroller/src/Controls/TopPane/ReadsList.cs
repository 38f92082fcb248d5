using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    /// <summary>
    /// The reads list of the top pane: the displayed read ids of the patroller context, each item
    /// loading its read lazily; the selected item is the context's selected read.
    /// </summary>
    public class ReadsList : ReadsHitsListBase
    {
        private readonly ReadsTouchListBox m_lbReads = new ReadsTouchListBox();

        public ReadsList()
        {
            Content = m_lbReads;
            m_lbReads.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DisplayedReads") { Mode = BindingMode.OneWay });
            m_lbReads.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedReadId") { Mode = BindingMode.TwoWay });
            SetBinding(ItemsCountProperty, new Binding("DisplayedReads.Count") { Mode = BindingMode.OneWay });
        }

        protected override string FooterSuffix
        {
            get { return Lantedor.QualaZo.Resource.Strings.Language.STE_LABEL_READS.ToLower(); }
        }

        protected override ListBox InternalListBox
        {
            get { return m_lbReads; }
        }

        public override void Initialize(Lantedor.Workspace.IWorkspace workspace)
        {
            base.Initialize(workspace);
            m_lbReads.Initialize(workspace as IPatrollerWorkspace);
        }

        /// <summary>
        /// Runs the read query of the criteria, as the hits list does; no criteria leave the
        /// displayed reads as they are.
        /// </summary>
        protected override void OnFilterChanged()
        {
            if (Filter != null && Filter.HasValue())
            {
                Patroller.BeginReadQuery(CreateFilterQuery(), OnQueryCompleted, null);
            }
        }

        private void OnQueryCompleted(IAsyncResult ar)
        {
            Action a = delegate
            {
                if (DataContext is IPatrollerContext context)
                {
                    context.DisplayedReads = Patroller.EndReadQuery(ar);
                }
            };

            Dispatcher.BeginInvoke(a);
        }
    }
}
