/*
 * The server decision screen's view model takes the TransferInfo passed on by the location screen,
 * records the chosen task on it and opens the export settings or import offload screen. The same
 * object goes forward unchanged apart from TransferTask.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// This class is the view model for the server decision view.
    /// </summary>
    public sealed class ServerDecisionViewModel 
    {
        private readonly Frame m_frame;

        /// <summary>
        /// Back is enabled only while the frame has a navigation service.
        /// </summary>
        public bool CanClickBack => m_frame.NavigationService != null;

        /// <summary>
        /// Export and import depend only on TransferInfo, so a null passed to the constructor
        /// disables both.
        /// </summary>
        public bool CanClickExport => TransferInfo != null;

        public bool CanClickImport => TransferInfo != null;

        /// <summary>
        /// Gets the command invoked when a button is clicked.
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Gets the transfer info that will be sent between the views.
        /// </summary>
        public TransferInfo TransferInfo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerDecisionViewModel"/> class.
        /// </summary>
        /// <param name="transferInfo"> The transfer info from the previous view.</param>
        /// <param name="frame">The frame that navigates between the views.</param>
        public ServerDecisionViewModel(TransferInfo transferInfo, Frame frame)
        {
            TransferInfo = transferInfo;
            m_frame = frame;
            ClickCommand = new ServerDecisionCommand(this);
        }

        public void BackClicked()
        {
            // A new LocationView is built rather than using back navigation through the frame, and
            // the current TransferInfo is not handed to it.
            m_frame.Navigate(new LocationView(m_frame));
        }

        public void ExportClicked()
        {
            // The task is set before navigating, so the next screen receives it together with
            // RanFrom.
            TransferInfo.TransferTask = TransferTask.ExportSettings;
            m_frame.Navigate(new ExportSettingsView(TransferInfo, m_frame));
        }

        public void ImportClicked()
        {
            TransferInfo.TransferTask = TransferTask.ImportOffload;
            m_frame.Navigate(new ImportOffloadView(TransferInfo, m_frame));
        }
    }
}
