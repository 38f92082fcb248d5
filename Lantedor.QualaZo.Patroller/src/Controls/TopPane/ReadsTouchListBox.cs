/*
 * Shows items as ReadItem containers: Initialize must run before containers are prepared, since it
 * stores the workspace that each Guid item is bound to, and it switches on standard virtualization
 * so containers are created and cleared as items scroll.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Windows.Controls;
using Lantedor.Windows.Data.Automation;

namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    public sealed class ReadsTouchListBox : TouchListBox
    {
        private IPatrollerWorkspace m_workspace;

        public void Initialize(IPatrollerWorkspace workspace)
        {
            m_workspace = workspace;
            SetValue(VirtualizingStackPanel.IsVirtualizingProperty, true);
            // Standard mode discards cleared containers instead of recycling them, so each visible
            // item gets a fresh ReadItem.
            SetValue(VirtualizingStackPanel.VirtualizationModeProperty, VirtualizationMode.Standard);
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            if (element is ReadItem readItem)
            {
                // Cancels the container's work once its item leaves the view.
                readItem.Cancel();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ReadItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ReadItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            // Items that are not a Guid get only the base preparation.
            if (element is ReadItem readItem 
                && item is Guid id)
            {
                readItem.Initialize(m_workspace, id);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FakeFrameworkElementAutomationPeer(this);
        }
    }
}
