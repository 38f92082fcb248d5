// Stand-in for the maker's Lantedor.Windows.Data automation helper: an automation peer that shows a
// control to UI automation as a plain element without children, so large lists are not walked.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;

namespace Lantedor.Windows.Data.Automation
{
    public class FakeFrameworkElementAutomationPeer : FrameworkElementAutomationPeer
    {
        public FakeFrameworkElementAutomationPeer(FrameworkElement owner)
            : base(owner)
        {
        }

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return new List<AutomationPeer>();
        }
    }
}
