/*
 * The location screen's view model records whether the tool is running on a patrol vehicle unit or
 * on the server, then moves the frame to the matching decision screen. One TransferInfo is created
 * here and handed to that screen, so later screens share and fill in the same object. Each choice
 * is first saved to the XML configuration, but only when the executable sits on a fixed drive.
 * From any other drive nothing is written, and the choice still moves on through TransferInfo.
 */
namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
    using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Input;

    /// <summary>
    /// This class is the view model for the location view.
    /// </summary>
    public sealed class LocationViewModel 
    {
        private readonly Frame m_frame;

        /// <summary>
        /// True as soon as the constructor has assigned TransferInfo, so the buttons are enabled
        /// from construction on.
        /// </summary>
        public bool CanClickButtons => TransferInfo != null;

        /// <summary>
        /// Gets the command invoked when a button is clicked.
        /// </summary>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Gets the transfer info that will be sent between the views.
        /// </summary>
        public TransferInfo TransferInfo { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocationViewModel"/> class.
        /// </summary>
        /// <param name="frame">The frame that navigates between the views.</param>
        public LocationViewModel(Frame frame)
        {
            m_frame = frame;
            // A fresh TransferInfo starts each location screen, with RanFrom not yet chosen.
            TransferInfo = new TransferInfo();
            ClickCommand = new LocationCommand(this);
        }

        public void PatrollerClicked()
        {
            SaveLocationInConfig(ToolLocation.Patroller);
            // RanFrom is set on the shared object before the decision view is built, so that view
            // receives it already filled in.
            TransferInfo.RanFrom = ToolLocation.Patroller;
            m_frame.Navigate(new PatrollerDecisionView(TransferInfo, m_frame));
        }

        public void ServerClicked()
        {
            SaveLocationInConfig(ToolLocation.Server);
            TransferInfo.RanFrom = ToolLocation.Server;
            m_frame.Navigate(new ServerDecisionView(TransferInfo, m_frame));
        }

        private bool ApplicationIsOnFixedDrive()
        {
            // Check if this executable is located on a fixed drive.
            try
            {
                var applicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
#pragma warning disable CA1416 // Validate platform compatibility
                // The root keeps its trailing separator, e.g. a base directory of
                // C:\Tools\Transfer\ gives C:\, and Contains needs an exact string match against
                // the entries LoadFixedDrives returns.
                var driveRootPath = Path.GetPathRoot(applicationDirectory);
                List<string> fixedDrives = LoadDrives.LoadFixedDrives();

                if (fixedDrives.Contains(driveRootPath))
                {
                    return true;
                }
#pragma warning restore CA1416 // Validate platform compatibility
            }
            catch (AppDomainUnloadedException)
            {
                // A failed lookup counts as not fixed, so the click still navigates and only the
                // saving is skipped.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            // A root not in the fixed-drive list also ends here.
            return false;
        }

        private void SaveLocationInConfig(ToolLocation toolLocation)
        {
            // Runs from non-fixed drives never touch the configuration file.
            if (!ApplicationIsOnFixedDrive())
            {
                return;
            }

            // Create the xml configuration file if it doesn't already exist.
            if (!File.Exists(GlobalConstants.XmlConfigurationFileName))
                XmlConfiguration.CreateXmlConfigurationFile();

            // The enum name is stored as text, e.g. "Server" for ToolLocation.Server.
            XmlConfiguration.SetValue(GlobalConstants.ToolLocationKey, toolLocation.ToString());
        }
    }
}
