/*
 * Runs one file transfer for the wizard page and exposes its progress for binding. The constructor
 * first empties the destination for export tasks. It then starts a BackgroundWorker whose DoWork
 * handler depends on TransferInfo.TransferTask: offload tasks copy every file and then delete the
 * sources, while settings tasks copy a fixed set of root files plus the hotlist and permit
 * folders. The copy helpers append to FilesTransferred and increment NumberOfFilesTransferred
 * against ProgressBarMaximum, raising PropertyChanged from the worker thread. When the worker
 * ends, TransferCompleted flips, which disables Cancel and enables Next, and Next navigates the
 * frame to the completed view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class TransferViewModel : INotifyPropertyChanged
    {
        #region Members

        /// <summary>
        /// Frame hosting the wizard: its NavigationService gates the Cancel button, and NextClicked
        /// navigates it to the next page.
        /// </summary>
        private readonly Frame m_frame;
        /// <summary>
        /// Running log shown to the user, holding one line per copied file name or an "Error with"
        /// line for a failed copy.
        /// </summary>
        private string m_filesTransferred;
        private int m_numberOfFilesTransferred;
        private int m_progressBarMaximum;
        private bool m_transferCompleted;

        #endregion Members

        #region Properties

        /// <summary>
        /// Once the worker has finished there is nothing left to cancel, so the button is disabled
        /// no matter what the frame's state is.
        /// </summary>
        public bool CanClickCancel
        {
            get
            {
                if (TransferCompleted) return false;

                return m_frame.NavigationService != null;
            }
        }

        public bool CanClickNext
        {
            get
            {
                // Next needs both a transfer description, which is handed to the completed view,
                // and a finished worker.
                if (TransferInfo == null) return false;

                return TransferCompleted;
            }
        }

        public ICommand ClickCommand { get; private set; }

        public string FilesTransferred
        {
            get { return m_filesTransferred; }
            set
            {
                // Every append in the copy loops assigns a whole new string, so each logged file
                // raises one change notification for the log.
                if (m_filesTransferred == value) return;

                m_filesTransferred = value;
                RaisePropertyChanged("FilesTransferred");
            }
        }

        /// <summary>
        /// Counts successful copies only: failed copies add a log line but no increment, so the
        /// count can end below ProgressBarMaximum.
        /// </summary>
        public int NumberOfFilesTransferred
        {
            get { return m_numberOfFilesTransferred; }
            set
            {
                if (m_numberOfFilesTransferred == value) return;

                m_numberOfFilesTransferred = value;
                RaisePropertyChanged("NumberOfFilesTransferred");
            }
        }

        /// <summary>
        /// Set by the worker before copying: to the top-level file count of the source for offload
        /// tasks, or to the CheckForSettingsFiles total for settings tasks.
        /// </summary>
        public int ProgressBarMaximum
        {
            get { return m_progressBarMaximum; }
            set
            {
                if (m_progressBarMaximum == value) return;

                m_progressBarMaximum = value;
                RaisePropertyChanged("ProgressBarMaximum");
            }
        }

        public bool TransferCompleted
        {
            get { return m_transferCompleted; }
            set
            {
                if (m_transferCompleted == value) return;

                m_transferCompleted = value;
                RaisePropertyChanged("TransferCompleted");
            }
        }

        public TransferInfo TransferInfo { get; private set; }

        /// <summary>
        /// Created in StartBackgroundWorker; the copy loops read its CancellationPending before
        /// each file.
        /// </summary>
        public BackgroundWorker WorkerTransferFiles { get; set; }

        #endregion Properties

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Constructor

        /// <summary>
        /// Constructing the view model starts the transfer at once: exports delete and recreate
        /// folders here, and then the worker is started.
        /// </summary>
        public TransferViewModel(TransferInfo transferInfo, Frame frame)
        {
            this.TransferInfo = transferInfo;
            m_frame = frame;
            this.NumberOfFilesTransferred = 0;
            this.ClickCommand = new TransferCommand(this);
            // Must precede StartBackgroundWorker: for exports it deletes and recreates the
            // destination, which would otherwise happen while the worker is writing into it.
            PrepareDestinationFolder();
            StartBackgroundWorker();
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// CancelAsync only sets CancellationPending. The loops check it before each file, so the
        /// file being copied still completes, and TransferCompleted is set only when the worker
        /// returns.
        /// </summary>
        public void CancelClicked()
        {
            WorkerTransferFiles?.CancelAsync();
        }

        public void NextClicked()
        {
            // Passes the same TransferInfo on so the completed page can describe the transfer just
            // made.
            m_frame.Navigate(new TransferCompletedView(TransferInfo));
        }

        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Predicts how many files TransferSettingsFilesWorker will copy, using the same five root
        /// files and the two subfolders filtered by ExcludeUnwantedFiles. Example: the settings and
        /// zones files are present, the hotlist folder holds three files and there is no permit
        /// folder, which gives 2 + 3 = 5.
        /// </summary>
        private int CheckForSettingsFiles(string directory)
        {
            var fileCount = 0;
            var hotlistFilesDirectory = Path.Combine(directory, GlobalConstants.HotlistFilesFolderName);
            var permitFilesDirectory = Path.Combine(directory, GlobalConstants.PermitFilesFolderName);
            var settingsFilePath = Path.Combine(directory, GlobalConstants.PatrollerSettingsFileName);
            var zoneFilePath = Path.Combine(directory, GlobalConstants.ZonesFileName);
            var offloadPublicKeyFilePath = Path.Combine(directory, GlobalConstants.OffloadPublicKeyFileName);
            var usersFilePath = Path.Combine(directory, GlobalConstants.PatrollerUsersFileName);
            var matchersFilePath = Path.Combine(directory, GlobalConstants.MatchersSettingsFileName);

            // Check if the setting files exist
            if (File.Exists(settingsFilePath))
                fileCount++;
            if (File.Exists(zoneFilePath))
                fileCount++;
            if (File.Exists(offloadPublicKeyFilePath))
                fileCount++;
            if (File.Exists(usersFilePath))
                fileCount++;
            if (File.Exists(matchersFilePath))
                fileCount++;

            // check if Settings directories exist
            if (Directory.Exists(hotlistFilesDirectory))
            {
                var hotlistFilesDirectoryInfo = new DirectoryInfo(hotlistFilesDirectory);

                // Only files directly in the folder count, matching DirectoryCopy, which does not
                // descend into subfolders.
                fileCount = fileCount + hotlistFilesDirectoryInfo.GetFiles().Count(ExcludeUnwantedFiles());
            }

            if (Directory.Exists(permitFilesDirectory))
            {
                var permitFilesDirectoryInfo = new DirectoryInfo(permitFilesDirectory);

                fileCount = fileCount + permitFilesDirectoryInfo.GetFiles().Count(ExcludeUnwantedFiles());
            }

            return fileCount;
        }

        /// <summary>
        /// Deletes only the top-level files, so subfolders and their content stay; a missing folder
        /// returns without doing anything.
        /// </summary>
        private void DeleteDirectoryFiles(string directory)
        {
            if (Directory.Exists(directory) == false)
                return;

            var filesToDelete = Directory.GetFiles(directory);
            foreach (var file in filesToDelete)
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Copies the top-level files of sourceDir, overwriting targets that have the same name.
        /// Each file is handled in its own try block, so one failure logs an error line and the
        /// loop goes on with the next file.
        /// </summary>
        private void DirectoryCopy(string sourceDir, string targetDir)
        {
            // Create target directory if not exists
            if (!Directory.Exists(targetDir))
            {
                Directory.CreateDirectory(targetDir);
            }

            var sourceDirInfo = new DirectoryInfo(sourceDir);
            var filesToCopy = sourceDirInfo.GetFiles("*.*").Where(ExcludeUnwantedFiles()).ToArray();

            foreach (var file in filesToCopy)
            {
                try
                {
                    // Stop if we get a cancelled request
                    if (WorkerTransferFiles.CancellationPending)
                        break;

                    // Copy file to destination directory
                    file.CopyTo(Path.Combine(targetDir, file.Name), true);
                    // The file is logged and counted only after CopyTo has returned, so a failed
                    // copy never advances the progress.
                    FilesTransferred += file.Name + Environment.NewLine;
                    NumberOfFilesTransferred++;
                }
                catch (Exception ex)
                {
                    // Error lines go to the same log, but NumberOfFilesTransferred is left
                    // unchanged.
                    FilesTransferred += "Error with " + file.Name + " : " + ex.Message + Environment.NewLine;
                }
            }
        }

        /// <summary>
        /// Moves every top-level file without the .lck filter, checking for cancellation before
        /// each file. Unlike DirectoryCopy it has no try block, so an IO error ends the loop and
        /// the exception goes to the caller.
        /// </summary>
        private void DirectoryMove(string sourceDir, string targetDir)
        {
            var targetDirInstance = new DirectoryInfo(targetDir);
            // Create target directory if not exists
            if (targetDirInstance.Exists == false)
            {
                Directory.CreateDirectory(targetDir);
            }

            var sourceDirInfo = new DirectoryInfo(sourceDir);
            var filesTomove = sourceDirInfo.GetFiles("*.*");

            foreach (var file in filesTomove)
            {
                // Stop if we get a cancelled request
                if (WorkerTransferFiles.CancellationPending)
                    return;

                var targetFilePath = Path.Combine(targetDir, file.Name);

                // Delete file if it already exists
                if (File.Exists(targetFilePath))
                {
                    // FileInfo.MoveTo throws when the target exists, so the old file is removed
                    // first and the move then takes its place.
                    File.Delete(targetFilePath);
                }

                // Move file to destination directory
                file.MoveTo(targetFilePath);
                FilesTransferred += file.Name + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            return;
        }

        /// <summary>
        /// Returned as a predicate for Where and Count. A file passes unless its whole name,
        /// compared case-insensitively with the invariant culture, equals ".lck".
        /// </summary>
        private Func<FileInfo, bool> ExcludeUnwantedFiles()
        {
            return f => string.Compare(".lck", f.Name, StringComparison.InvariantCultureIgnoreCase) != 0;
        }

        private void PrepareDestinationFolder()
        {
            // Export tasks start from an empty destination, because deleting it recursively and
            // recreating it leaves only this transfer's files there. Import tasks keep the
            // existing destination content, and the settings copies overwrite files of the same
            // name.
            switch (TransferInfo.TransferTask)
            {
                // Empty destination folder
                case TransferTask.ExportOffload:
                case TransferTask.ExportSettings:
                    if (Directory.Exists(TransferInfo.DestinationPath))
                    {
                        Directory.Delete(TransferInfo.DestinationPath, true);
                    }
                    Directory.CreateDirectory(TransferInfo.DestinationPath);
                    break;
            }
        }

        private void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void StartBackgroundWorker()
        {
            // Each view model gets a new worker, and the DoWork handler attached to it depends on
            // the task.
            WorkerTransferFiles = new BackgroundWorker();
            switch (this.TransferInfo.TransferTask)
            {
                // Import and export offload share one handler: copy all files, then delete the
                // sources unless the transfer was cancelled.
                case TransferTask.ExportOffload:
                case TransferTask.ImportOffload:
                    this.WorkerTransferFiles.DoWork += TransferOffloadFilesWorker;
                    break;

                case TransferTask.ExportSettings:
                case TransferTask.ImportSettings:
                    this.WorkerTransferFiles.DoWork += TransferSettingsFilesWorker;
                    break;
            }

            // CancelAsync throws InvalidOperationException unless this is set. It is set before
            // the worker starts, so Cancel works from the first moment.
            this.WorkerTransferFiles.WorkerSupportsCancellation = true;
            // RunWorkerCompleted fires after a normal end, after a cancellation and after an
            // exception thrown in DoWork.
            this.WorkerTransferFiles.RunWorkerCompleted += TransferFileCompleted;
            this.WorkerTransferFiles.RunWorkerAsync();
        }

        /// <summary>
        /// The handler takes plain EventArgs and logs any Error from the worker; every ending
        /// marks the transfer completed.
        /// </summary>
        private void TransferFileCompleted(object sender, EventArgs e)
        {
            var completedArgs = e as RunWorkerCompletedEventArgs;
            if (completedArgs?.Error != null)
                FilesTransferred += "Error with transfer : " + completedArgs.Error.Message + Environment.NewLine;
            TransferCompleted = true;
            // Setting TransferCompleted alone does not re-run CanExecute checks; this asks WPF to
            // re-query commands so that Next and Cancel reflect the new state.
            CommandManager.InvalidateRequerySuggested();
        }

        private void TransferOffloadFilesWorker(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var directory = new DirectoryInfo(this.TransferInfo.SourcePath);
            NumberOfFilesTransferred = 0;
            // The bar maximum counts every top-level file in the source: for example, 40 files
            // give a maximum of 40, and NumberOfFilesTransferred rises by one for each successful
            // copy.
            ProgressBarMaximum = directory.GetFiles().Length;
            var filesToCopyCount = directory.GetFiles().Count(ExcludeUnwantedFiles());

            DirectoryCopy(this.TransferInfo.SourcePath, this.TransferInfo.DestinationPath);
            // Keep the source files when the copy was cancelled
            if (WorkerTransferFiles.CancellationPending)
                return;
            // Keep the source files when any copy failed
            if (NumberOfFilesTransferred < filesToCopyCount)
                return;
            // Reached only when DirectoryCopy copied every file without a pending cancel; it
            // clears the source's top-level files.
            DeleteDirectoryFiles(this.TransferInfo.SourcePath);
        }

        /// <summary>
        /// Copies whichever of the five root files exist, always overwriting, then the hotlist and
        /// permit folders. Only the folder copies check CancellationPending, so a cancel requested
        /// during the root files takes effect at the first folder.
        /// </summary>
        private void TransferSettingsFilesWorker(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            var sourceDirectory = this.TransferInfo.SourcePath;
            var destinationDirectory = this.TransferInfo.DestinationPath;
            var hotlistFilesDirectory = Path.Combine(sourceDirectory, GlobalConstants.HotlistFilesFolderName);
            var permitFilesDirectory = Path.Combine(sourceDirectory, GlobalConstants.PermitFilesFolderName);
            var settingsFilePath = Path.Combine(sourceDirectory, GlobalConstants.PatrollerSettingsFileName);
            var zoneFilePath = Path.Combine(sourceDirectory, GlobalConstants.ZonesFileName);
            var offloadPublicKeyFilePath = Path.Combine(sourceDirectory, GlobalConstants.OffloadPublicKeyFileName);
            var usersFilePath = Path.Combine(sourceDirectory, GlobalConstants.PatrollerUsersFileName);
            var matchersFilePath = Path.Combine(sourceDirectory, GlobalConstants.MatchersSettingsFileName);
            // Counted before any copy, so the bar's maximum is known from the start.
            ProgressBarMaximum = CheckForSettingsFiles(this.TransferInfo.SourcePath);
            NumberOfFilesTransferred = 0;

            // A missing file is skipped without a log line, and it was not counted in
            // ProgressBarMaximum either.
            if (File.Exists(settingsFilePath))
            {
                var fileDestinationPath = Path.Combine(destinationDirectory, GlobalConstants.PatrollerSettingsFileName);
                File.Copy(settingsFilePath, fileDestinationPath, true);
                FilesTransferred += GlobalConstants.PatrollerSettingsFileName + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            if (File.Exists(zoneFilePath))
            {
                var fileDestinationPath = Path.Combine(destinationDirectory, GlobalConstants.ZonesFileName);
                File.Copy(zoneFilePath, fileDestinationPath, true);
                FilesTransferred += GlobalConstants.ZonesFileName + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            if (File.Exists(offloadPublicKeyFilePath))
            {
                var fileDestinationPath = Path.Combine(destinationDirectory, GlobalConstants.OffloadPublicKeyFileName);
                File.Copy(offloadPublicKeyFilePath, fileDestinationPath, true);
                FilesTransferred += GlobalConstants.OffloadPublicKeyFileName + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            if (File.Exists(usersFilePath))
            {
                var fileDestinationPath = Path.Combine(destinationDirectory, GlobalConstants.PatrollerUsersFileName);
                File.Copy(usersFilePath, fileDestinationPath, true);
                FilesTransferred += GlobalConstants.PatrollerUsersFileName + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            if (File.Exists(matchersFilePath))
            {
                var fileDestinationPath = Path.Combine(destinationDirectory, GlobalConstants.MatchersSettingsFileName);
                File.Copy(matchersFilePath, fileDestinationPath, true);
                FilesTransferred += GlobalConstants.MatchersSettingsFileName + Environment.NewLine;
                NumberOfFilesTransferred++;
            }

            if (Directory.Exists(hotlistFilesDirectory))
            {
                // DirectoryCopy creates the target subfolder when it is absent.
                DirectoryCopy(hotlistFilesDirectory, Path.Combine(destinationDirectory, GlobalConstants.HotlistFilesFolderName));
            }

            if (Directory.Exists(permitFilesDirectory))
            {
                DirectoryCopy(permitFilesDirectory, Path.Combine(destinationDirectory, GlobalConstants.PermitFilesFolderName));
            }
        }

        #endregion Private methods
    }
}
