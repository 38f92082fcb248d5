/*
 * Backs the page where the user chooses between exporting offload data and importing settings.
 * Both button states are worked out on demand. CanClickExport finds and measures the offload
 * folder, and CanClickImport finds the program's mobile client folder. Each one stores what it
 * found in fields and sets its own error message. ExportClicked and ImportClicked then copy those
 * stored values into the shared TransferInfo, so they rely on the matching CanClick property
 * having been read successfully beforehand. The install location comes from the registry helper,
 * looked up by the program name constant.
 */
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class PatrollerDecisionViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly Frame m_frame;

        private string m_exportOffloadErrorMessage;
        private List<string> m_fixedDrives;
        private string m_importFilesErrorMessage;

        /// <summary>
        /// Set together with m_offloadSourceDir by a successful SearchForOffloadFiles, then passed
        /// on by ExportClicked.
        /// </summary>
        private long m_offloadSize;
        private string m_offloadSourceDir;
        /// <summary>
        /// Filled only by a successful CanClickImport read and consumed by ImportClicked.
        /// </summary>
        private string m_settingsDestionationDir;
        private IFileSystem m_fileSystem;
        private IRegistryHelper m_registryHelper;

        public bool CanClickBack => (m_frame.NavigationService != null);

        /// <summary>
        /// Every read runs the full offload search against the disk and updates
        /// ExportOffloadErrorMessage.
        /// </summary>
        public bool CanClickExport => (TransferInfo != null && SearchForOffloadFiles());

        public bool CanClickImport
        {
            get
            {
                if (TransferInfo == null)
                {
                    return false;
                }

                // Two failure paths share one message: no install location recorded, or no mobile
                // client folder under it.
                string patrollerDirectory = GetPatrollerDirectory();

                if (string.IsNullOrEmpty(patrollerDirectory))
                {
                    ImportFilesErrorMessage = GlobalConstants.ErrorMessageCannotFindPatroller;
                    return false;
                }

                string mobileclientFolder = Path.Combine(patrollerDirectory, GlobalConstants.MobileClientFolderName);

                if (string.IsNullOrEmpty(mobileclientFolder) || !m_fileSystem.DirectoryExists(mobileclientFolder))
                {
                    ImportFilesErrorMessage = GlobalConstants.ErrorMessageCannotFindPatroller;
                    return false;
                }

                // Stored for ImportClicked. The import page later checks that this folder exists
                // and that its drive has enough free space.
                m_settingsDestionationDir = mobileclientFolder;
                ImportFilesErrorMessage = "";

                return true;
            }
        }

        public ICommand ClickCommand { get; private set; }

        #region PublicMembers

        public string ExportOffloadErrorMessage
        {
            get { return m_exportOffloadErrorMessage; }
            set
            {
                if (m_exportOffloadErrorMessage != value)
                {
                    m_exportOffloadErrorMessage = value;
                    RaisePropertyChanged(nameof(ExportOffloadErrorMessage));
                }
            }
        }

        public string ImportFilesErrorMessage
        {
            get { return m_importFilesErrorMessage; }
            set
            {
                if (m_importFilesErrorMessage != value)
                {
                    m_importFilesErrorMessage = value;
                    RaisePropertyChanged(nameof(ImportFilesErrorMessage));
                }
            }
        }

        public TransferInfo TransferInfo { get; private set; }

        #endregion PublicMembers

        public event PropertyChangedEventHandler PropertyChanged;

        public PatrollerDecisionViewModel(TransferInfo transferInfo, Frame frame, IFileSystem fileSystem, IRegistryHelper registryHelper)
        {
            TransferInfo = transferInfo;
            m_frame = frame;
            m_fileSystem = fileSystem;
            m_registryHelper = registryHelper;
            ClickCommand = new PatrollerDecisionCommand(this);
        }

        #region PublicMethods

        /// <summary>
        /// Navigates to a new location page instead of stepping back through the frame's history.
        /// </summary>
        public void BackClicked()
        {
            m_frame.Navigate(new LocationView(m_frame));
        }

        public void ExportClicked()
        {
            TransferInfo.TransferTask = TransferTask.ExportOffload;
            TransferInfo.SourcePath = m_offloadSourceDir;
            TransferInfo.TransferSize = m_offloadSize;
            m_frame.Navigate(new ExportOffloadView(TransferInfo, m_frame));
        }

        public string GetPatrollerDirectory()
        {
            return m_registryHelper.GetInstallLocation(GlobalConstants.PatrollerProgramName);
        }

        public void ImportClicked()
        {
            TransferInfo.TransferTask = TransferTask.ImportSettings;
            TransferInfo.DestinationPath = m_settingsDestionationDir;
            m_frame.Navigate(new ImportSettingsView(TransferInfo, m_frame));
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// First looks for the offload folder at the root of the drive holding the install
        /// directory. If that fails, it tries the root of each fixed drive in turn and takes the
        /// first one that exists. For example, with the program under D:\, it tries D:\ and then
        /// each listed fixed drive. On success it records the folder size and clears the error
        /// message.
        /// </summary>
        private bool SearchForOffloadFiles()
        {
            m_fixedDrives = LoadDrives.LoadFixedDrives();
            string patrollerDirectory = GetPatrollerDirectory();

            if (string.IsNullOrEmpty(patrollerDirectory) || !m_fileSystem.DirectoryExists(patrollerDirectory))
            {
                ExportOffloadErrorMessage = GlobalConstants.ErrorMessageCannotFindPatroller;
                return false;
            }

            m_offloadSourceDir = Path.Combine(Path.GetPathRoot(patrollerDirectory), GlobalConstants.OffloadFolderName);

            if (!m_fileSystem.DirectoryExists(m_offloadSourceDir))
            {
                foreach (string driveRootDir in m_fixedDrives)
                {
                    m_offloadSourceDir = Path.Combine(driveRootDir, GlobalConstants.OffloadFolderName);

                    if (m_fileSystem.DirectoryExists(m_offloadSourceDir))
                    {
                        break;
                    }
                }

                // Checks again after the loop, because the loop leaves m_offloadSourceDir at the
                // last drive tried even when none of them matched.
                if (!m_fileSystem.DirectoryExists(m_offloadSourceDir))
                {
                    ExportOffloadErrorMessage = GlobalConstants.ErrorMessageNoOffloadFolder;
                    ExportOffloadErrorMessage += "\nExpected location: ";
                    // The comma goes only between entries. Two fixed drives give their two
                    // expected paths joined by one ", ".
                    for (var i = 0; i < m_fixedDrives.Count; i++)
                    {
                        ExportOffloadErrorMessage += Path.Combine(m_fixedDrives[i], GlobalConstants.OffloadFolderName);
                        if (i < (m_fixedDrives.Count - 1))
                        {
                            ExportOffloadErrorMessage += ", ";
                        }
                    }
                    return false;
                }
            }

            int offloadFilesCount = m_fileSystem.GetDirectoryFileCount(m_offloadSourceDir);

            // A folder that exists but has no files also disables export.
            if (offloadFilesCount == 0)
            {
                ExportOffloadErrorMessage = GlobalConstants.ErrorMessageNoOffloadFilesToExport;
                return false;
            }

            // The size is stored only after the folder is known to hold files. ExportClicked
            // passes it on as the transfer size.
            m_offloadSize = m_fileSystem.GetDirectorySize(m_offloadSourceDir);

            ExportOffloadErrorMessage = "";

            return true;
        }

        /// <summary>
        /// Holds no resources to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion PublicMethods
    }
}
