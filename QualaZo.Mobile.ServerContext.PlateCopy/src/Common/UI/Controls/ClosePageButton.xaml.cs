/*
 * A user control for closing a page or window, whose own automation peer presents it to
 * accessibility clients as an invokable button.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace QualaZo.Mobile.ServerContext.Common.UI.Controls
{
    /// <summary>
    /// Close page button. Intended to close a page or window.
    /// </summary>
    public partial class ClosePageButton : UserControl
    {
        #region Public Methods
        public ClosePageButton()
        {
            InitializeComponent();
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Supplies the custom peer in place of the default one.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new ClosePageButtonAutomationPeer(this);
        }
        #endregion
    }
}
