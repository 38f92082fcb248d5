/*
 * Closing the current page is not handled in this class; it only builds the XAML content and hands
 * UI automation a ClosePageButtonAutomationPeer.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Lantedor.QualaZo.Resource.Strings;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// Interaction logic for ClosePageButton.xaml
    /// </summary>
    public partial class ClosePageButton : UserControl
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClosePageButton"/> class.
        /// </summary>
        public ClosePageButton()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates AutomationPeer (<see cref="UIElement.OnCreateAutomationPeer"/>)
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            // Automation clients see this control through this peer type instead of the default
            // UserControl peer.
            return new ClosePageButtonAutomationPeer(this);
        }

        #endregion
    }
}
