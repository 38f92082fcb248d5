/*
 * A dialog that picks an item by its 1-based position with a slider, from the context's displayed
 * hits in Hits mode or its displayed reads otherwise. Initialize must be called before showing it,
 * to store the context and workspace and set the slider range and start position. On OK, the
 * chosen item becomes the context's selection and the dialog closes.
 */
using System;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Windows.Data.Automation;
using Lantedor.Windows.Controls.CustomWindow;
using Lantedor.QualaZo.Configuration;
using Lantedor.QualaZo.Patroller.Common;
using Lantedor.Windows.Controls;



using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Patroller.Core;
using Lantedor.QualaZo.Patroller.Monitors;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
	/// <summary>
	/// Interaction logic for QuickAccessDlg.xaml
	/// </summary>
	public partial class QuickAccessDlg : CustomWindow
    {
        public IPatroller Patroller { get; set; }
        protected IPatrollerWorkspace Workspace { get; set; }
        private PatrollerContext m_currentContext;

        public QuickAccessDlg()
        {
            InitializeComponent();
        }

        private void OnButtonOkClick(object sender, RoutedEventArgs e)
        {
            if (Workspace.Mode == PatrollerMode.Hits)
            {
                // DisplayedHits must be a ListCollectionView; any other view type throws here.
                ListCollectionView currentView = (ListCollectionView)m_currentContext.DisplayedHits;
                // The slider is 1-based and the cast truncates: a value of 3 reads index 2.
                Hit hit = currentView.GetItemAt((int)m_slider.Value - 1) as Hit;
				            
				// If the item is not a Hit, the selection stays as it was, but the dialog still
				// closes.
				if (hit != null)
				{
					m_currentContext.SelectedHitId = hit.Id;					
				}
            }
            else
            {
                m_currentContext.SelectedReadId = m_currentContext.DisplayedReads[(int) m_slider.Value - 1];
            }
            Close();
        }
        
        public void Initialize(IPatrollerWorkspace workspace, object dataContext)
        {
            // A dataContext that is not a PatrollerContext leaves the field null, and
            // InitializeSlider then dereferences it.
            m_currentContext = dataContext as PatrollerContext;
            Workspace = workspace;
            InitializeSlider();
        }

        private void InitializeSlider()
        { 
            m_slider.Minimum = 1;
            int nbItems;
            if (Workspace.Mode == PatrollerMode.Hits)
            {
                ListCollectionView currentView = (ListCollectionView)m_currentContext.DisplayedHits;
                nbItems = currentView.Count;
                // IndexOf gives -1 when the selected hit is not in the view, leaving the slider
                // where it was; a hit at index 4 puts it at 5.
                var itemIndex = currentView.IndexOf(m_currentContext.SelectedHit);
                if (itemIndex >= 0)
                {
                    m_slider.Value = itemIndex + 1;
                }
            }
            else
            {
                nbItems = m_currentContext.DisplayedReads.Count;
                var itemIndex = m_currentContext.DisplayedReads.IndexOf(m_currentContext.SelectedReadId);
                if (itemIndex >= 0)
                {
                    m_slider.Value = itemIndex + 1;
                }
            }
            
            // With no items OK stays disabled, so OnButtonOkClick never indexes an empty list.
            m_button.IsEnabled = nbItems > 0;
            m_slider.Maximum = nbItems;
        }
    }
}
