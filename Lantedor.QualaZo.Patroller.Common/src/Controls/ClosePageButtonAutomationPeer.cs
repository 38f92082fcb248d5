/*
 * Exposes ClosePageButton to UI Automation as a Button that supports the Invoke pattern. Invoking
 * it raises a synthetic left mouse-down on the control, so the control reacts as if it had been
 * clicked.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Input;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// AutomationPeer class for the <see cref="ClosePageButton"/> class.
    /// </summary>
    public class ClosePageButtonAutomationPeer
        : FrameworkElementAutomationPeer, IInvokeProvider
    {
        #region Private Properties
        /// <summary>
        /// The cast holds because the constructor accepts only a ClosePageButton.
        /// </summary>
        private ClosePageButton MyOwner
        {
            get { return (ClosePageButton)Owner; }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="ClosePageButtonAutomationPeer"/> class.
        /// </summary>
        /// <param name="control">The owner <see cref="ClosePageButton"/>.</param>
        public ClosePageButtonAutomationPeer(ClosePageButton control)
            : base(control)
        {
        }

        public override object GetPattern(PatternInterface patternInterface)
        {
            // This peer serves the Invoke pattern itself; every other pattern comes from the base
            // class.
            if (patternInterface == PatternInterface.Invoke)
            {
                return this;
            }

            return base.GetPattern(patternInterface);
        }

        #region IInvokeProvider Implementation
        public void Invoke()
        {
            // A disabled control rejects invocation with the exception UI Automation expects.
            if (!IsEnabled())
            {
                throw new ElementNotEnabledException();
            }

            // The event carries the left button, the current tick count as its timestamp, and
            // MouseDownEvent as its routed event, so mouse-down handlers on the control run.
            var aMouseEvent = new MouseButtonEventArgs(
                Mouse.PrimaryDevice,
                Environment.TickCount,
                MouseButton.Left) { RoutedEvent = UIElement.MouseDownEvent };

            MyOwner.RaiseEvent(aMouseEvent);
        }
        #endregion

        /// <summary>
        /// Reports the control type Button and the class name ClosePageButton to automation
        /// clients.
        /// </summary>
        protected override AutomationControlType GetAutomationControlTypeCore()
        {
            return AutomationControlType.Button;
        }

        protected override string GetClassNameCore()
        {
            return nameof(ClosePageButton);
        }
        #endregion
    }
}
