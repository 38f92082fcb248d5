/*
 * Imports recorded patrol files from a USB stick into the OffloadFolderName folder under a chosen
 * local root folder. Each reload of RemovableDrives also marks drives whose offload folder on the
 * stick holds files. The USB watcher triggers those reloads on insertion and removal. The root
 * folder is browsed or loaded from the XML configuration and saved back on change, both only when
 * the application runs from a fixed drive. CanClickNext checks the stick's offload data, the local
 * destination folder and that drive's free space, leaving the reason in ErrorMessage. NextClicked
 * stops the watcher, fills TransferInfo and navigates to TransferView.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Threading;
using System.Linq;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class ImportOffloadViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Private fields

        private string m_errorMessage;
        private Frame m_frame;
        /// <summary>
        /// The local root folder; the import destination is its OffloadFolderName subfolder.
        /// </summary>
        private string m_lprmRootFolder;
        private ObservableCollection<UsbDriveInfo> m_removableDrives;
        private UsbDriveInfo m_selectedDrive;
        private IUsbDeviceWatcher m_usbWatcher;
        private IFileSystem m_fileSystem;

        #endregion

        #region Public properties

        // Определяет, можно ли пользователю вернуться назад
        public bool CanClickBack
        {
            get { return m_frame.NavigationService != null; }
        }

        // Определяет, можно ли пользователю нажать кнопку "Браузер"
        public bool CanClickBrowse
        {
            get
            {
                // Browsing is always allowed, including before a drive is chosen.
                return true;
            }
        }

        // Определяет, можно ли пользователю перейти на следующий экран
        public bool CanClickNext
        {
            get
            {
                if (TransferInfo == null)
                    return false;
                // A drive and a root folder are both needed before any file-system check runs, so
                // with either one missing no error message is set.
                if (SelectedDrive == null || string.IsNullOrEmpty(LprmRootFolder))
                    return false;
                // ValidateTransfer sets or clears ErrorMessage, so each read of this property
                // refreshes the message.
                return ValidateTransfer();
            }
        }

        // Команда кнопки
        public ICommand ClickCommand { get; private set; }

        // Текст сообщения об ошибке
        public string ErrorMessage
        {
            get => m_errorMessage;
            set
            {
                if (m_errorMessage == value)
                    return;
                m_errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        // Корневая папка LPRM
        public string LprmRootFolder
        {
            get => m_lprmRootFolder;
            set
            {
                if (m_lprmRootFolder == value)
                    return;
                m_lprmRootFolder = value;
                // Writes the folder to the configuration before notifying, under the same key the
                // settings export page reads.
                SaveLprmOffloadDirInConfig(m_lprmRootFolder);
                RaisePropertyChanged("LprmRootFolder");
            }
        }

        // Список доступных USB-накопителей
        public ObservableCollection<UsbDriveInfo> RemovableDrives
        {
            get => m_removableDrives;
            set
            {
                m_removableDrives = value;
                RaisePropertyChanged("RemovableDrives");
            }
        }

        // Выбранный накопитель
        public UsbDriveInfo SelectedDrive
        {
            get => m_selectedDrive;
            set
            {
                if (m_selectedDrive == value)
                    return;
                m_selectedDrive = value;
                RaisePropertyChanged("SelectedDrive");
            }
        }

        // Информация о передаче файлов
        public TransferInfo TransferInfo { get; private set; }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Construction/destruction

        public ImportOffloadViewModel(TransferInfo transferInfo, Frame frame, IFileSystem fileSystem, IUsbDeviceWatcher usbDeviceWatcher)
        {
            TransferInfo = transferInfo;
            m_frame = frame;
            m_usbWatcher = usbDeviceWatcher;
            m_fileSystem = fileSystem;
            // Drives are loaded and flagged before the watcher starts, and the saved folder is
            // applied last through the LprmRootFolder setter.
            LoadRemovableDrives();
            StartUsbWatcher();
            ClickCommand = new ImportOffloadCommand(this);
            LoadExistingConfiguration();            
        }

        #endregion

        #region Public methods

        // Навигация назад
        public void BackClicked()
        {
            StopUsbWatcher();
            m_frame.GoBack();
        }

        // Выбор пути через диалоговое окно
        public void BrowseClicked()
        {
            var folderBrowserDialog = new FolderBrowserDialog
            {
                Description = GlobalConstants.BrowseFolderDescription,
                ShowNewFolderButton = false
            };

            // LprmRootFolder changes only when the user confirms the dialog with OK.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                LprmRootFolder = folderBrowserDialog.SelectedPath;
        }

        // Загрузить конфигурацию
        public void LoadExistingConfiguration()
        {
            // The saved folder is read only on a fixed drive, and an empty value leaves
            // LprmRootFolder unchanged.
            if (!ApplicationIsOnFixedDrive())
                return;
            string lprmRootFolder = XmlConfiguration.GetValue(GlobalConstants.LprmRootFolderKey);
            if (!string.IsNullOrEmpty(lprmRootFolder))
                LprmRootFolder = lprmRootFolder;
        }

        // Загрузить список съёмных накопителей
        public void LoadRemovableDrives()
        {
            RemovableDrives = new ObservableCollection<UsbDriveInfo>(LoadDrives.LoadRemovableDrives());
            // Flags are set on each new collection right after it is published, so every reload
            // recomputes FilesAvailable.
            CheckDrivesForOffloadFiles();
        }

        // Нажатие на кнопку "Следующий экран"
        public void NextClicked()
        {
            StopUsbWatcher();
            // The source is the stick's UsbRootFolderName then OffloadFolderName folder, for
            // example under E:\ for drive E:\.
            string sourceOffloadDirectory = Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.OffloadFolderName);
            // The size comes from this class's recursive GetDirectorySize on the real file system,
            // not from the IFileSystem used during validation.
            TransferInfo.TransferSize = GetDirectorySize(sourceOffloadDirectory);
            TransferInfo.SourcePath = sourceOffloadDirectory;
            // The destination folder must already exist, which ValidateTransfer checks.
            TransferInfo.DestinationPath = Path.Combine(LprmRootFolder, GlobalConstants.OffloadFolderName);
            m_frame.Navigate(new TransferView(TransferInfo, m_frame));
        }

        // Размер файлов разгрузки для передачи
        public long OffloadTransferSize()
        {
            // Returns 0 both for a missing folder and for one whose total size is 0, so a folder
            // holding only empty files counts as nothing to import. Any other result clears
            // ErrorMessage.
            string offloadDirectory = Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.OffloadFolderName);
            if (!m_fileSystem.DirectoryExists(offloadDirectory))
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoOffloadFolder;
                return 0;
            }
            long offloadDirectorySize = m_fileSystem.GetDirectorySize(offloadDirectory);
            if (offloadDirectorySize == 0)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoOffloadFilesToImport;
                return 0;
            }
            ErrorMessage = "";
            return offloadDirectorySize;
        }

        #endregion
        #region Private methods

        // Проверка на то, что приложение установлено на фиксированный диск
        private bool ApplicationIsOnFixedDrive()
        {
            try
            {
                // Получить путь к директории, где установлено приложение
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // For an application under C:\Tools\ this gives C:\, which must be in the
                // fixed-drive list.
                string appDrive = Path.GetPathRoot(appDirectory);

                // Получить список фиксированных дисков
                var fixedDrives = LoadDrives.LoadFixedDrives();

                // Проверить, если текущий диск приложения находится в списке фиксированных дисков
                if (fixedDrives.Contains(appDrive))
                    return true;

            }
            catch (AppDomainUnloadedException)
            {
                // Both caught exceptions count as not on a fixed drive; any other exception
                // propagates.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return false;
        }

        // Проверка наличия файлов разгрузки на USB-накопителях
        private void CheckDrivesForOffloadFiles()
        {
            // Uses System.IO directly rather than IFileSystem. Only files directly inside the
            // offload folder count, not files in its subfolders, and the flag is only ever set to
            // true here.
            foreach (UsbDriveInfo driveInfo in RemovableDrives)
            {
                string offloadDirectory = Path.Combine(driveInfo.Name, 
                    GlobalConstants.UsbRootFolderName, 
                    GlobalConstants.OffloadFolderName);

                if (!Directory.Exists(offloadDirectory)) 
                    continue;

                DirectoryInfo directoryInfo = new DirectoryInfo(offloadDirectory);
                if (directoryInfo.GetFiles().Length > 0)
                {
                    driveInfo.FilesAvailable = true;
                }
            }
        }

        // Размер папки
        private long GetDirectorySize(string directoryPath)
        {
            // Sums the lengths of all files in the folder and every subfolder; an empty tree gives
            // 0. DirectoryInfo.GetFiles throws if the folder is missing, and OffloadTransferSize
            // checks for that during validation.
            DirectoryInfo dirInfo = new DirectoryInfo(directoryPath);
            FileInfo[] fileInfos = dirInfo.GetFiles("*.*", SearchOption.AllDirectories);
            return fileInfos.Sum(file => file.Length);
        }

        // Событие о новом устройстве в списке доступных дисков
        private void NewUsbInserted(UsbDeviceWatcher usbDeviceWatcher, UsbDevice usbDevice)
        {
            // Reloads every 10 ms until the drive count differs from when the event arrived, and
            // stops after a bounded number of attempts when the device adds no drive.
            int currentDrivesCount = RemovableDrives.Count;
            int attempts = 0;
            do
            {
                LoadRemovableDrives();
                Thread.Sleep(10);
            } while (RemovableDrives.Count == currentDrivesCount && ++attempts < 500);
        }

        // Повідомлення про зміни
        private void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Сохранить корневую папку LPRM в конфигурации
        private void SaveLprmOffloadDirInConfig(string lprmRootFolder)
        {
            if (!ApplicationIsOnFixedDrive())
                return;

            // File.Exists resolves this relative name against the current working directory. The
            // file is created when missing, before the value is stored.
            if (!File.Exists(GlobalConstants.XmlConfigurationFileName))
                XmlConfiguration.CreateXmlConfigurationFile();
            XmlConfiguration.SetValue(GlobalConstants.LprmRootFolderKey, lprmRootFolder);
        }

        // Запуск отслеживания USB-устройств
        private void StartUsbWatcher()
        {
            m_usbWatcher.DeviceAdded += NewUsbInserted;
            m_usbWatcher.DeviceDeleted += UsbRemoved;
            m_usbWatcher.Start();
        }

        // Остановка отслеживания USB-устройств
        private void StopUsbWatcher()
        {
            m_usbWatcher.DeviceAdded -= NewUsbInserted;
            m_usbWatcher.DeviceDeleted -= UsbRemoved;
            m_usbWatcher.Stop();
        }

        // Отключение USB
        private void UsbRemoved(UsbDeviceWatcher usbDeviceWatcher, UsbDevice usbDevice)
        {
            // A removal reloads and re-flags once, without the insertion loop.
            LoadRemovableDrives();
        }

        // Проверка файлов разгрузки и места на диске назначения
        private bool ValidateTransfer()
        {
            // Checks run in order: the stick's offload folder has data, the local destination
            // folder exists, its drive's free space is known, then the data fits. The first
            // failure sets ErrorMessage and stops.
            long offloadDirectorySize = OffloadTransferSize();
            if (offloadDirectorySize == 0)
                return false;
            
            string lprmOffloadDirectory = Path.Combine(LprmRootFolder, GlobalConstants.OffloadFolderName);
            if (!m_fileSystem.DirectoryExists(lprmOffloadDirectory))
            {
                ErrorMessage = GlobalConstants.ErrorMessageOffloadDestinationFolderDoesNotExist;
                return false;
            }

            long? lprmOffloadDirectorySpace =
                m_fileSystem.GetDriveAvailableFreeSpace(Path.GetPathRoot(lprmOffloadDirectory));
            if (lprmOffloadDirectorySpace == null)
            {
                ErrorMessage = GlobalConstants.ErrorMessageCannotFindLprmRootDrive;
                return false;
            }
            // With 5,000 bytes to import and 4,000 free the check fails, while equal sizes pass.
            // The message is built in three assignments, each raising its own ErrorMessage
            // notification.
            if (offloadDirectorySize > lprmOffloadDirectorySpace)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNotEnoughSpaceOnFixedDriveToImportOffload;
                // Null returned earlier, so the cast always has a value here.
                ErrorMessage += $"\nAvailable space on {Path.GetPathRoot(lprmOffloadDirectory)} : " +
                                        $"{ByteFormatter.FormatBytes((long)lprmOffloadDirectorySpace)}";
                ErrorMessage += $"\nTransfer size : {ByteFormatter.FormatBytes(offloadDirectorySize)}";
                return false;
            }
            ErrorMessage = "";
            return true;
        }

        #endregion
        #region IDisposable

        public void Dispose()
        {
            // Disposes the injected watcher. Handlers stay attached unless BackClicked or
            // NextClicked ran.
            m_usbWatcher?.Dispose();
        }

        #endregion
    }
}
