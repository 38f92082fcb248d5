/*
 * Help requests from the inner button are routed to HelpRequested listeners when any are attached,
 * and otherwise to DisplayHelp with HelpFile as the topic. DisplayHelp reads the installation type
 * from the DataContext when it is an IPatrollerPage, falls back to the enum's default value, and
 * passes both to HelpCaller.CallPatrollerHelp. DisplayHelp is public, so callers can open any
 * topic directly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Lantedor.QualaZo.Common;
using Lantedor.QualaZo.Common.Enumerations;
using Lantedor.QualaZo.Common.Facades;

namespace Lantedor.QualaZo.Patroller.Common.Controls
{
    /// <summary>
    /// This class represents a help button control.
    /// Its DataContext should be a IPatrollerPage to get automatically documentation of the help button content. Otherwise, it uses the default PatrollerInstallationType.
    /// The class can direct call the help documentation by calling the DisplayHelp methods with the corresponding topic.
    /// </summary>
    public partial class HelpButton : UserControl
    {
        #region Properties

        /// <summary>
        /// The name or path of the help file.
        /// </summary>
        public string HelpFile { get; set; }

        #endregion

        #region Events

        /// <summary>
        /// Called when the user requests the help.
        /// </summary>
        /// <remarks>
        /// If no event handler is explicitly attached, <see cref="OnHelpRequested"/>
        /// opens the shared help dialog using <see cref="HelpFile"/>.
        /// </remarks>
        public event EventHandler HelpRequested;

        #endregion

        #region Lifetime

        /// <summary>
        /// Constructor.
        /// </summary>
        public HelpButton()
        {
            InitializeComponent();
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Triggered when the user clicks on the help button.
        /// </summary>
        private void OnHelpClicked(object sender, RoutedEventArgs e)
        {
            OnHelpRequested();
            // Marking the click handled stops it from bubbling to ancestors that also handle
            // Button.Click.
            e.Handled = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Event used to display the help.
        /// </summary>
        private void OnHelpRequested()
        {
            // Any subscriber at all suppresses the built-in help, so a subscriber must open help
            // itself if help is still wanted.
            if (HelpRequested != null)
            {
                HelpRequested(this, EventArgs.Empty);
            }
            else
            {
                // HelpFile is passed through unchanged, including null when it was never set.
                DisplayHelp(HelpFile);
            }
        }

        /// <summary>
        /// Displays the requested page.
        /// </summary>
        public void DisplayHelp(string topic)
        {
            // Without a page context, the enum's default value picks the help variant.
            PatrollerInstallationType installType = default(PatrollerInstallationType);
            IPatrollerPage patrollerPage = DataContext as IPatrollerPage;
            if (patrollerPage != null)
            {
                installType = patrollerPage.Patroller.PatrollerInstallationType;
            }

            // Calls made directly to DisplayHelp use the same installation-type lookup as a click.
            HelpCaller.CallPatrollerHelp(installType, topic);
        }

        #endregion
    }
}
