/*
 * A touch list box whose item containers are HitItem controls: it creates them, wires each one to
 * the workspace and its LightHit when prepared, and calls Cancel on them when they are cleared.
 * Initialize has to run before containers are prepared, since the workspace it stores is handed to
 * every HitItem. Standard virtualization means containers exist only for items in view, so
 * clearing happens as items scroll out.
 */
using Lantedor.QualaZo.Common.Facades;
using Lantedor.Windows.Controls;
using Lantedor.Windows.Data.Automation;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace Lantedor.QualaZo.Patroller.Controls.TopPane
{
    public sealed class HitsTouchListBox : TouchListBox
    {        
        private IPatrollerWorkspace m_workspace;

        public void Initialize(IPatrollerWorkspace workspace)
		{
			m_workspace = workspace;
            // With Standard mode, containers leaving the view are discarded rather than recycled,
            // and each discard passes through ClearContainerForItemOverride.
            SetValue(VirtualizingPanel.IsVirtualizingProperty, true);
            SetValue(VirtualizingPanel.VirtualizationModeProperty, VirtualizationMode.Standard);
		}

		protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            base.ClearContainerForItemOverride(element, item);
            HitItem hitItem = element as HitItem;
            if (hitItem != null)
            {
                hitItem.Cancel();
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new HitItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already a HitItem is used as its own container; it then reaches
            // PrepareContainerForItemOverride as both element and item, so it is not initialized
            // there.
            return item is HitItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            HitItem hitItem = element as HitItem;
            // Containers for items that are not LightHit are left uninitialized.
            if (hitItem != null && item is LightHit)
            {
                hitItem.Initialize(m_workspace, (LightHit)item);
            }
        }

        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FakeFrameworkElementAutomationPeer(this);
        }
    }
}
