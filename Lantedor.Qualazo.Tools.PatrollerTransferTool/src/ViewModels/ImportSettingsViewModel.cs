/*
 * Backs the import-settings page. It lists removable drives and keeps that list current through a
 * USB watcher. It also decides whether the selected drive holds settings files that will fit on
 * the destination drive. The constructor loads the drives and starts the watcher before it creates
 * the command. Back and Next both stop the watcher before navigating away, so device events stop
 * reloading the list once the page is left. Every read of CanClickNext runs the whole
 * ValidateTransfer check, which also sets ErrorMessage. Next writes the drive's configuration
 * folder into the shared TransferInfo as the source path for the transfer page.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class ImportSettingsViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Navigation host shared with the other pages. It is used to go back and to move forward
        /// to the transfer page.
        /// </summary>
        private readonly Frame m_frame;
        private string m_errorMessage;
        private ObservableCollection<UsbDriveInfo> m_removableDrives;
        private UsbDriveInfo m_selectedDrive;
        /// <summary>
        /// Handlers are attached in StartUsbWatcher and detached in StopUsbWatcher. The watcher
        /// itself is disposed in Dispose.
        /// </summary>
        private IUsbDeviceWatcher m_usbWatcher;
        private readonly IFileSystem m_fileSystem;

        /// <summary>
        /// Back is enabled only while the frame has a navigation service to go back through.
        /// </summary>
        public bool CanClickBack => (m_frame.NavigationService != null);

        /// <summary>
        /// Both null checks run first, so ValidateTransfer can dereference TransferInfo and
        /// SelectedDrive without guarding them. When either is null, Next is disabled and
        /// ErrorMessage is left as it was.
        /// </summary>
        public bool CanClickNext
        {
            get
            {
                if (TransferInfo == null)
                {
                    return false;
                }
                if (SelectedDrive == null)
                {
                    return false;
                }
                return ValidateTransfer();
            }
        }

        public ICommand ClickCommand { get; private set; }

        public string ErrorMessage
        {
            get { return m_errorMessage; }
            set
            {
                // Skips the notification when the text is unchanged. ValidateTransfer reassigns
                // the message on every CanClickNext read, so this avoids needless notifications.
                if (m_errorMessage == value)
                {
                    return;
                }

                m_errorMessage = value;
                RaisePropertyChanged(nameof(ErrorMessage));
            }
        }

        public ObservableCollection<UsbDriveInfo> RemovableDrives
        {
            get { return m_removableDrives; }
            set
            {
                // Always notifies, because LoadRemovableDrives replaces the whole collection
                // instead of editing it in place.
                m_removableDrives = value;
                RaisePropertyChanged(nameof(RemovableDrives));
            }
        }

        public UsbDriveInfo SelectedDrive
        {
            get { return m_selectedDrive; }
            set
            {
                if (m_selectedDrive == value)
                {
                    return;
                }

                m_selectedDrive = value;
                RaisePropertyChanged(nameof(SelectedDrive));
            }
        }

        public TransferInfo TransferInfo { get; private set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The drive list is loaded before the watcher starts. This way RemovableDrives is already
        /// set when NewUsbInserted first reads its count.
        /// </summary>
        public ImportSettingsViewModel(TransferInfo transferInfo, Frame frame, IFileSystem fileSystem, IUsbDeviceWatcher usbDeviceWatcher)
        {
            TransferInfo = transferInfo;
            m_frame = frame;
            m_usbWatcher = usbDeviceWatcher;
            m_fileSystem = fileSystem;
            LoadRemovableDrives();
            StartUsbWatcher();
            ClickCommand = new ImportSettingsCommand(this);
        }

        public void BackClicked()
        {
            StopUsbWatcher();
            m_frame.GoBack();
        }

        /// <summary>
        /// Adds up the byte sizes of the five known settings files and the two settings folders
        /// under the given directory. A missing directory gives 0, which ValidateTransfer treats as
        /// nothing to import. For example, a 2,000-byte settings file, a 500-byte zones file and a
        /// 10,000-byte permit folder give 12,500.
        /// </summary>
        public long GetSettingsFilesSize(string directory)
        {
            long settingsFilesSize = 0;

            if (!m_fileSystem.DirectoryExists(directory))
            {
                return 0;
            }

            var hotlistFolder = Path.Combine(directory, GlobalConstants.HotlistFilesFolderName);
            var permitFolder = Path.Combine(directory, GlobalConstants.PermitFilesFolderName);
            var patrollerSettingsFile = Path.Combine(directory, GlobalConstants.PatrollerSettingsFileName);
            var zonesFile = Path.Combine(directory, GlobalConstants.ZonesFileName);
            var offloadPublicKeyFile = Path.Combine(directory, GlobalConstants.OffloadPublicKeyFileName);
            var patrollerUsersFile = Path.Combine(directory, GlobalConstants.PatrollerUsersFileName);
            var matcherSettingsFile = Path.Combine(directory, GlobalConstants.MatchersSettingsFileName);

            settingsFilesSize += m_fileSystem.GetFileLength(patrollerSettingsFile);
            settingsFilesSize += m_fileSystem.GetFileLength(zonesFile);
            settingsFilesSize += m_fileSystem.GetFileLength(offloadPublicKeyFile);
            settingsFilesSize += m_fileSystem.GetFileLength(patrollerUsersFile);
            settingsFilesSize += m_fileSystem.GetFileLength(matcherSettingsFile);

            settingsFilesSize += m_fileSystem.GetDirectorySize(hotlistFolder);
            settingsFilesSize += m_fileSystem.GetDirectorySize(permitFolder);

            return settingsFilesSize;
        }

        /// <summary>
        /// Rebuilds the list from the removable drives present now, then flags which of them carry
        /// importable files. It runs at start-up and after every USB add or remove event.
        /// </summary>
        public void LoadRemovableDrives()
        {
            RemovableDrives = new ObservableCollection<UsbDriveInfo>(LoadDrives.LoadRemovableDrives());

            CheckDrivesForSettingsFiles();
        }

        public void NextClicked()
        {
            StopUsbWatcher();
            // Builds the same root-plus-configuration-folder path that ValidateTransfer checked
            // and sized. This relies on SelectedDrive being set, which CanClickNext requires.
            TransferInfo.SourcePath = Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.ConfigurationFilesFolderName);
            m_frame.Navigate(new TransferView(TransferInfo, m_frame));
        }

        /// <summary>
        /// A drive is marked as having files when its configuration folder holds any one of the
        /// five settings files. Failing that, a hotlist or permit folder with at least one file
        /// directly inside it also counts. The first match settles it and later checks are skipped.
        /// Drives without the configuration folder are not touched.
        /// </summary>
        private void CheckDrivesForSettingsFiles()
        {
            foreach (var drive in RemovableDrives)
            {
                var configurationFilesPath = Path.Combine(drive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.ConfigurationFilesFolderName);
                if (Directory.Exists(configurationFilesPath))
                {
                    if (File.Exists(Path.Combine(configurationFilesPath, GlobalConstants.PatrollerSettingsFileName)))
                    {
                        drive.FilesAvailable = true;
                    }
                    else if (File.Exists(Path.Combine(configurationFilesPath, GlobalConstants.ZonesFileName)))
                    {
                        drive.FilesAvailable = true;
                    }
                    else if (File.Exists(Path.Combine(configurationFilesPath, GlobalConstants.OffloadPublicKeyFileName)))
                    {
                        drive.FilesAvailable = true;
                    }
                    else if (File.Exists(Path.Combine(configurationFilesPath, GlobalConstants.PatrollerUsersFileName)))
                    {
                        drive.FilesAvailable = true;
                    }
                    else if (File.Exists(Path.Combine(configurationFilesPath, GlobalConstants.MatchersSettingsFileName)))
                    {
                        drive.FilesAvailable = true;
                    }
                    else
                    {
                        if (Directory.Exists(Path.Combine(configurationFilesPath, GlobalConstants.HotlistFilesFolderName)))
                        {
                            DirectoryInfo dir = new DirectoryInfo(Path.Combine(configurationFilesPath, GlobalConstants.HotlistFilesFolderName));
                            if (dir.GetFiles().Length > 0)
                            {
                                drive.FilesAvailable = true;
                                // continue skips the permit-folder check once the hotlist folder
                                // has already qualified the drive.
                                continue;
                            }
                        }

                        if (Directory.Exists(Path.Combine(configurationFilesPath, GlobalConstants.PermitFilesFolderName)))
                        {
                            DirectoryInfo dir = new DirectoryInfo(Path.Combine(configurationFilesPath, GlobalConstants.PermitFilesFolderName));
                            if (dir.GetFiles().Length > 0)
                            {
                                drive.FilesAvailable = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the drive list every 10 ms until it holds more drives than before the event, or
        /// until a fixed number of attempts has passed. This gives the new drive time to show up in
        /// the enumeration. For example, with two drives listed, it keeps polling until the list
        /// holds three or more.
        /// </summary>
        private void NewUsbInserted(UsbDeviceWatcher usbDeviceWatcher, UsbDevice usbDevice)
        {
            const int maxAttempts = 200;
            var count = RemovableDrives.Count;
            var attempts = 0;

            do
            {
                LoadRemovableDrives();
                Thread.Sleep(10);
            } while (RemovableDrives.Count <= count && ++attempts < maxAttempts);
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The same two handlers are detached in StopUsbWatcher, so a page that has been left stops
        /// reacting to device events.
        /// </summary>
        private void StartUsbWatcher()
        {
            m_usbWatcher.DeviceAdded += NewUsbInserted;
            m_usbWatcher.DeviceDeleted += UsbRemoved;

            m_usbWatcher.Start();
        }

        private void StopUsbWatcher()
        {
            m_usbWatcher.DeviceAdded -= NewUsbInserted;
            m_usbWatcher.DeviceDeleted -= UsbRemoved;

            m_usbWatcher.Stop();
        }

        private void UsbRemoved(UsbDeviceWatcher usbDeviceWatcher, UsbDevice usbDevice)
        {
            LoadRemovableDrives();
        }

        /// <summary>
        /// Checks four things in order: the configuration folder exists on the selected drive, it
        /// holds a non-zero total of settings data, the destination folder exists, and the
        /// destination's drive has at least that much free space. Each failure sets its own
        /// ErrorMessage and returns false. Success clears the message and returns true.
        /// </summary>
        private bool ValidateTransfer()
        {
            var sourcePath = Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.ConfigurationFilesFolderName);
            if (!m_fileSystem.DirectoryExists(sourcePath))
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoLprmFolderOnSelectedDrive;
                return false;
            }

            long settingsFilesSize = GetSettingsFilesSize(sourcePath);

            if (settingsFilesSize == 0)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoSettingsFilesToImport;
                return false;
            }

            if (!m_fileSystem.DirectoryExists(TransferInfo.DestinationPath))
            {
                ErrorMessage = GlobalConstants.ErrorMessageSettingsDestinationFolderDoesNotExist;
                return false;
            }

            long? availableFixedDriveSpace = m_fileSystem.GetDriveAvailableFreeSpace(Path.GetPathRoot(TransferInfo.DestinationPath));

            // A null value means no free space could be read for the destination's root. This
            // branch sets the message and falls through to return false.
            if(availableFixedDriveSpace == null)
            {
                ErrorMessage = GlobalConstants.ErrorMessageCannotFindPatrollerRootDrive;
            }
            else if(settingsFilesSize > availableFixedDriveSpace.GetValueOrDefault())
            {
                // Builds a three-line message. For example, 5 MB of settings against 2 MB free
                // shows the error, then the destination root with its free space, then the
                // transfer size, both formatted by ByteFormatter.
                ErrorMessage = GlobalConstants.ErrorMessageNotEnoughSpaceOnFixedDriveToImportSettings;
                ErrorMessage += string.Format("\nAvailable space on {0} : {1}", Path.GetPathRoot(TransferInfo.DestinationPath), ByteFormatter.FormatBytes((long)availableFixedDriveSpace));
                ErrorMessage += string.Format("\nTransfer size : {0}", ByteFormatter.FormatBytes(settingsFilesSize));
            }
            else
            {
                ErrorMessage = "";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Disposes only the watcher. Detaching the event handlers is done separately in
        /// StopUsbWatcher.
        /// </summary>
        public void Dispose()
        {
            m_usbWatcher?.Dispose();
        }
    }
}
