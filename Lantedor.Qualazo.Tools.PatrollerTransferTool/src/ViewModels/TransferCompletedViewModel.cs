/*
 * Backs the final page, which offers to eject the USB drive used by the finished transfer or to
 * close the application. The drive comes from TransferInfo.TransferTask. Import tasks read from
 * the drive, so its root is taken from SourcePath. Export tasks write to it, so its root is taken
 * from DestinationPath. The constructor matches that root to a removable drive entry once.
 * CanClickRemoveDrive re-checks on every read that a removable drive with that root is still
 * connected.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class TransferCompletedViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private string m_errorMessage;
        private UsbDriveInfo m_usbToRemove;

        /// <summary>
        /// Finish is always enabled.
        /// </summary>
        public bool CanClickFinish => true;

        public bool CanClickRemoveDrive
        {
            get
            {
                switch (TransferInfo.TransferTask)
                {
                    case TransferTask.ImportOffload:
                    case TransferTask.ImportSettings:
                        if (RemovableDriveExists(System.IO.Path.GetPathRoot(TransferInfo.SourcePath)))
                        {
                            return true;
                        }
                        // Setting the message here shows the user why the remove button is
                        // disabled.
                        ErrorMessage = "The drive is no longer connected to the computer.";
                        return false;
                    case TransferTask.ExportOffload:
                    case TransferTask.ExportSettings:
                        if (RemovableDriveExists(System.IO.Path.GetPathRoot(TransferInfo.DestinationPath)))
                        {
                            return true;
                        }
                        ErrorMessage = "The drive is no longer connected to the computer.";
                        return false;
                }
                // Any other task keeps removal disabled without setting a message.
                return false;//default - disabled
            }
        }

        public ICommand ClickCommand { get; private set; }

        #region PublicMembers

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set
            {
                if (m_errorMessage == value)
                {
                    return;
                }

                m_errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        #endregion PublicMembers

        public TransferInfo TransferInfo { get; private set; }

        public UsbDriveInfo UsbToRemove
        {
            get { return m_usbToRemove; }
            set
            {
                if (m_usbToRemove == value)
                {
                    return;
                }

                m_usbToRemove = value;
                RaisePropertyChanged(nameof(UsbToRemove));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public TransferCompletedViewModel(TransferInfo transferInfo)
        {
            TransferInfo = transferInfo;
            ClickCommand = new TransferCompletedCommand(this);
            LoadUsbToRemoveInfo();
        }

        public void FinishClicked()
        {
            Application.Current.Shutdown();
        }

        public void RemoveUsbClicked()
        {
            if (UsbToRemove != null && !string.IsNullOrEmpty(UsbToRemove.Name))
            {
                // Remove(2) keeps the first two characters, so a root of E:\ becomes E: for the
                // eject call. The application closes only when ejection succeeds; otherwise the
                // error message stays on screen.
                if (RemoveDriveTools.RemoveDrive(UsbToRemove.Name.Remove(2)))
                {
                    Application.Current.Shutdown();
                }
                else
                {
                    ErrorMessage = GlobalConstants.UnableToRemoveMedia;
                }
            }
        }

        /// <summary>
        /// Matches on the exact root string. UsbToRemove stays null when the drive has gone or the
        /// task is none of the four handled, and RemoveUsbClicked then does nothing.
        /// </summary>
        private void LoadUsbToRemoveInfo()
        {
            var driveToRemove = "";

            switch (TransferInfo.TransferTask)
            {
                case TransferTask.ImportOffload:
                case TransferTask.ImportSettings:
                    driveToRemove = Path.GetPathRoot(TransferInfo.SourcePath);
                    break;

                case TransferTask.ExportOffload:
                case TransferTask.ExportSettings:
                    driveToRemove = Path.GetPathRoot(TransferInfo.DestinationPath);
                    break;
            }

            if (!string.IsNullOrEmpty(driveToRemove))
            {
                UsbToRemove = LoadDrives.LoadRemovableDrives().FirstOrDefault(drive => drive.Name == driveToRemove);
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        private bool RemovableDriveExists(string driveName)
        {
            // Queries the system drives fresh on each call, and only removable drives count as a
            // match.
            var drives = DriveInfo.GetDrives();
            return drives.Where(drive => drive.DriveType == DriveType.Removable).Any(drive => drive.Name == driveName);
        }
    }
}
