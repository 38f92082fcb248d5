/*
 * Hosts the wizard in a single Frame and chooses its first page once the window's native handle
 * exists. When the executable is not on a fixed drive, the user is always asked where the tool
 * runs. On a fixed drive, the ToolLocation value saved through XmlConfiguration chooses between
 * the server decision page and the Patroller decision page. The chosen page gets a new
 * TransferInfo carrying that location, plus the same frame to navigate within.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // Page selection is attached to SourceInitialized instead of running in the
            // constructor, so it runs once, after InitializeComponent has created frame.
            SourceInitialized += LoadPage;
        }

        private bool ApplicationIsOnFixedDrive()
        {
            try
            {
                string applicationDirectory = AppDomain.CurrentDomain.BaseDirectory;
                string driveRootPath = Path.GetPathRoot(applicationDirectory);
                // GetPathRoot turns a base directory such as C:\Tools\Transfer\ into C:\.
                // List.Contains is an exact, case-sensitive match, so the result is true only when
                // LoadFixedDrives returns the root in that same form.
                List<string> fixedDrives = LoadDrives.LoadFixedDrives();
                if (fixedDrives.Contains(driveRootPath))
                {
                    return true;
                }
            }
            catch (AppDomainUnloadedException)
            {
                // If the base directory or its root cannot be read, the drive is treated as not
                // fixed, which sends the user to the location question.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            return false;
        }

        private void LoadPage(object sender, EventArgs eventArgs)
        {
            if (ApplicationIsOnFixedDrive() == false)
            {
                frame.Navigate(new LocationView(frame));
                return;
            }

            // A missing file or a missing element comes back as an empty string and falls through
            // to LocationView. A malformed file makes Load throw an XmlException, which GetValue
            // does not catch.
            string ranFromValueInXml = XmlConfiguration.GetValue(GlobalConstants.ToolLocationKey);
            if (ranFromValueInXml == ToolLocation.Server.ToString() ||
                ranFromValueInXml == ToolLocation.Patroller.ToString())
            {
                if (ranFromValueInXml == ToolLocation.Server.ToString())
                {
                    TransferInfo transferInfo = new TransferInfo
                    {
                        RanFrom = ToolLocation.Server
                    };

                    frame.Navigate(new ServerDecisionView(transferInfo, frame));
                }
                else if (ranFromValueInXml == ToolLocation.Patroller.ToString())
                {
                    TransferInfo transferInfo = new TransferInfo
                    {
                        RanFrom = ToolLocation.Patroller
                    };

                    frame.Navigate(new PatrollerDecisionView(transferInfo, frame));
                }
            }
            else
            {
                frame.Navigate(new LocationView(frame));
            }
        }
    }
}
