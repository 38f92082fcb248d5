/*
 * Copies settings files from a chosen local root folder onto a USB stick. The root folder comes
 * from a FolderBrowserDialog or from the XML configuration. Every change to it is written back to
 * that configuration, but reads and writes happen only when the application runs from a fixed
 * drive. CanClickNext checks the settings subfolder under ManualTransferFolderName and
 * GeneralFolderName, totals the known settings files with GetSettingsFilesSize and compares that
 * total with the stick's free space, setting ErrorMessage on each failure. NextClicked stops the
 * USB watcher, fills TransferInfo's size, source and destination, and navigates to TransferView.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Threading;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class ExportSettingsViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Private fields

        private readonly Frame m_frame;
        private string m_errorMessage;
        /// <summary>
        /// Backing field for LprmRootFolder. It stays null until the user browses or a saved value
        /// is loaded.
        /// </summary>
        private string m_lprmRootFolder;
        private ObservableCollection<UsbDriveInfo> m_removableDrives;
        private UsbDriveInfo m_selectedDrive;
        private IUsbDeviceWatcher m_usbWatcher;
        private readonly IFileSystem m_fileSystem;

        #endregion

        #region Properties

        // Определяет, можно ли пользователю вернуться назад
        public bool CanClickBack
        {
            // True whenever the frame has a NavigationService.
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
                // This check runs before the drive test, so choosing a folder without settings
                // shows its error even while no drive is selected. The IsNullOrEmpty test
                // short-circuits, so SettingsTransferSize never passes a null folder to
                // Path.Combine.
                if (!string.IsNullOrEmpty(LprmRootFolder) && SettingsTransferSize() == 0)
                    return false;
                if (SelectedDrive == null || string.IsNullOrEmpty(LprmRootFolder))
                    return false;
                // ValidateTransfer calls SettingsTransferSize again, so a successful path measures
                // the settings folder twice per read.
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

        // Корневая директория LPRM
        public string LprmRootFolder
        {
            get => m_lprmRootFolder;
            set
            {
                if (m_lprmRootFolder == value)
                    return;
                m_lprmRootFolder = value;
                // Saving happens before the notification, so any value set here is written to the
                // configuration, including one just loaded from it.
                SaveSourceSettingsDirInConfig(m_lprmRootFolder);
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

        /// <summary>
        /// LoadExistingConfiguration runs last, after the watcher and command exist, so a saved
        /// folder is applied through the normal LprmRootFolder setter.
        /// </summary>
        public ExportSettingsViewModel(TransferInfo transferInfo, Frame frame, IFileSystem fileSystem, IUsbDeviceWatcher usbDeviceWatcher)
        {
            TransferInfo = transferInfo;
            m_usbWatcher = usbDeviceWatcher;
            m_fileSystem = fileSystem;
            m_frame = frame;
            LoadRemovableDrives();
            StartUsbWatcher();
            ClickCommand = new ExportSettingsCommand(this);
            LoadExistingConfiguration();
        }

        #endregion

        #region Public methods

        // Навигация назад
        public void BackClicked()
        {
            // The watcher is detached first so drive events stop reloading this page once it is
            // left.
            StopUsbWatcher();
            m_frame.GoBack();
        }

        // Выбор папки через диалог
        public void BrowseClicked()
        {
            // The dialog hides the new-folder button, and LprmRootFolder changes only when the
            // user confirms with OK.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
            {
                Description = GlobalConstants.BrowseFolderDescription,
                ShowNewFolderButton = false
            };

            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                LprmRootFolder = folderBrowserDialog.SelectedPath;
        }

        // Получить размер файлов настроек
        public long GetSettingsFilesSize(string directory)
        {
            // Returns 0 for a missing directory. Otherwise it sums the five named settings files
            // and the total sizes of the hotlist and permit subfolders; other files in the
            // directory are not counted.
            long totalRequiredSpace = 0;

            if (!m_fileSystem.DirectoryExists(directory))
                return 0;

            string hotlistDirectory = Path.Combine(directory, GlobalConstants.HotlistFilesFolderName);
            string permitDirectory = Path.Combine(directory, GlobalConstants.PermitFilesFolderName);
            string lprmSettingsFilePath = Path.Combine(directory, GlobalConstants.PatrollerSettingsFileName);
            string zonesFilePath = Path.Combine(directory, GlobalConstants.ZonesFileName);
            string offloadPublicKeyFilePath = Path.Combine(directory, GlobalConstants.OffloadPublicKeyFileName);
            string patrollerUsersSettingsFilePath = Path.Combine(directory, GlobalConstants.PatrollerUsersFileName);
            string matchersSettingsFilePath = Path.Combine(directory, GlobalConstants.MatchersSettingsFileName);

            // If the file system reports 2,048 bytes for the settings file, 512 for the zones
            // file, 0 for the other three files and 10,000 for the hotlist folder, the total is
            // 12,560.
            totalRequiredSpace += m_fileSystem.GetFileLength(lprmSettingsFilePath);
            totalRequiredSpace += m_fileSystem.GetFileLength(zonesFilePath);
            totalRequiredSpace += m_fileSystem.GetFileLength(offloadPublicKeyFilePath);
            totalRequiredSpace += m_fileSystem.GetFileLength(patrollerUsersSettingsFilePath);
            totalRequiredSpace += m_fileSystem.GetFileLength(matchersSettingsFilePath);
            totalRequiredSpace += m_fileSystem.GetDirectorySize(hotlistDirectory);
            totalRequiredSpace += m_fileSystem.GetDirectorySize(permitDirectory);

            return totalRequiredSpace;
        }

        // Загрузка настроек
        public void LoadExistingConfiguration()
        {
            // The saved folder is read only when running from a fixed drive, and an empty value
            // leaves LprmRootFolder unchanged. The import page saves under the same
            // LprmRootFolderKey, so its choice is loaded here too.
            if (!ApplicationIsOnFixedDrive())
                return;
            string lprmRootFolder = XmlConfiguration.GetValue(GlobalConstants.LprmRootFolderKey);
            if (!string.IsNullOrEmpty(lprmRootFolder))
                LprmRootFolder = lprmRootFolder;
        }

        // Получить список съёмных накопителей
        public void LoadRemovableDrives()
        {
            // No per-drive flag is computed here; free space is checked later in ValidateTransfer,
            // for the selected drive only.
            RemovableDrives = new ObservableCollection<UsbDriveInfo>(LoadDrives.LoadRemovableDrives());
        }

        // Нажатие на кнопку "Следующий экран"
        public void NextClicked()
        {
            StopUsbWatcher();
            TransferInfo.TransferSize = GetSettingsFilesSize(Path.Combine(LprmRootFolder, GlobalConstants.ManualTransferFolderName, GlobalConstants.GeneralFolderName));
            // SourcePath is the same settings subfolder that SettingsTransferSize validates.
            TransferInfo.SourcePath = Path.Combine(LprmRootFolder, GlobalConstants.ManualTransferFolderName, GlobalConstants.GeneralFolderName);
            // The destination is the stick's UsbRootFolderName then ConfigurationFilesFolderName
            // folder, for example under E:\ for drive E:\.
            TransferInfo.DestinationPath = Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.ConfigurationFilesFolderName);
            m_frame.Navigate(new TransferView(TransferInfo, m_frame));
        }

        // Проверка размера файлов настроек
        public long SettingsTransferSize()
        {
            // A missing folder and known settings files totalling 0 bytes both return 0, each with
            // its own message, so callers treat 0 as failure. Success clears ErrorMessage and
            // returns the byte count.
            string settingsDirectory = Path.Combine(LprmRootFolder, GlobalConstants.ManualTransferFolderName, GlobalConstants.GeneralFolderName);
            if (!m_fileSystem.DirectoryExists(settingsDirectory))
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoSettingsFolder;
                return 0;
            }
            long settingsDirectorySize = GetSettingsFilesSize(settingsDirectory);
            if (settingsDirectorySize == 0)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoSettingsFilesToExport;
                return 0;
            }
            ErrorMessage = "";
            return settingsDirectorySize;
        }

        #endregion

        #region Private methods

        // Проверка на то, что приложение установлено на фиксированный диск.
        private bool ApplicationIsOnFixedDrive()
        {
            try
            {
                // Получить путь к директории, где установлено приложение
                string appDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // For an application under C:\Tools\ this gives C:\, which must appear in the
                // fixed-drive list for the method to return true.
                string appDrive = Path.GetPathRoot(appDirectory);

                // Получить список фиксированных дисков
                var fixedDrives = LoadDrives.LoadFixedDrives();

                // Проверить, если текущий диск приложения находится в списке фиксированных дисков
                if (fixedDrives.Contains(appDrive))
                    return true;

            }
            catch (AppDomainUnloadedException)
            {
                // Both caught exceptions count as not on a fixed drive, so configuration is
                // neither read nor written. Any other exception propagates.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            // Reached when the application's root is not among the fixed drives.
            return false;
        }

        // Событие о новом устройстве в списке доступных дисков
        private void NewUsbInserted(UsbDeviceWatcher usbDeviceWatcher, UsbDevice usbDevice)
        {
            // Reloads every 10 ms and stops once the number of listed drives differs from when
            // the event arrived, or after a bounded number of reloads if it never changes.
            int currentDrivesCount = RemovableDrives.Count;
            int reloadAttempts = 0;
            do
            {
                LoadRemovableDrives();
                Thread.Sleep(10);
                reloadAttempts++;
            } while (RemovableDrives.Count == currentDrivesCount && reloadAttempts < 100);
        }

        // Повідомлення про зміни
        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        // Сохранить корневую директорию LPRM в конфигурации
        private void SaveSourceSettingsDirInConfig(string lprmRootFolder)
        {
            if (!ApplicationIsOnFixedDrive())
                return;

            // File.Exists resolves this relative name against the current working directory. The
            // configuration file is created when missing, before the value is stored.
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
            // A removal reloads once, without the count loop used on insertion.
            LoadRemovableDrives();
        }

        // Проверка файлов настроек и места на накопителе
        private bool ValidateTransfer()
        {
            // Zero covers both a missing folder and no settings files; SettingsTransferSize has
            // already set the matching message.
            long settingsDirectorySize = SettingsTransferSize();
            if (settingsDirectorySize == 0)
                return false;
            
            // Null free space is treated as the stick being gone, and the list is reloaded.
            long? driveAvailableFreeSpace = m_fileSystem.GetDriveAvailableFreeSpace(SelectedDrive.Name);
            if (driveAvailableFreeSpace == null)
            {
                ErrorMessage = GlobalConstants.ErrorMessageSelectedDriveNotConnected;
                LoadRemovableDrives();
                return false;
            }
            // Needing 3,145,728 bytes with 1,048,576 free fails, and the message appends the
            // needed size formatted by ByteFormatter. Equal sizes pass, and this path does not
            // reload the drive list.
            if (settingsDirectorySize > driveAvailableFreeSpace)
            {
                ErrorMessage = string.Format(GlobalConstants.ErrorMessageNotEnoughSpaceOnDrive + "\nFree space needed: {0}",
                    ByteFormatter.FormatBytes(settingsDirectorySize));
                return false;
            }
            ErrorMessage = "";
            return true;
        }

        #endregion

        #region IDisposabe

        public void Dispose()
        {
            // Disposes the injected watcher. Handlers stay attached unless BackClicked or
            // NextClicked ran.
            m_usbWatcher?.Dispose();
        }

        #endregion
    }
}
