/*
 * Copies recorded patrol files from the server's source folder onto a chosen USB stick. The
 * constructor fills RemovableDrives and marks each drive's HasEnoughSpace against
 * TransferInfo.TransferSize. It also subscribes to the injected USB watcher, so inserting or
 * removing a stick reloads the list. CanClickNext runs ValidateTransfer, which checks the source
 * folder, its file count and the stick's free space through IFileSystem, setting ErrorMessage as
 * it goes. BackClicked and NextClicked stop the watcher before leaving, and NextClicked fills
 * TransferInfo.DestinationPath before handing TransferInfo to the TransferView page.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Commands;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Drive.UsbWatcher;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Models;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Utility;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Views;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.ViewModels
{
    public sealed class ExportOffloadViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Private fields

        /// <summary>
        /// The navigation host for this page, used for GoBack, Navigate and the CanClickBack test.
        /// </summary>
        private readonly Frame m_frame;
        private string m_errorMessage;
        private ObservableCollection<UsbDriveInfo> m_removableDrives;
        private UsbDriveInfo m_selectedDrive;
        /// <summary>
        /// The injected watcher. StartUsbWatcher attaches its events, StopUsbWatcher detaches them,
        /// and Dispose disposes it.
        /// </summary>
        private IUsbDeviceWatcher m_usbWatcher;
        private IFileSystem m_fileSystem;

        #endregion

        #region Public properties

        // Определяет, может ли пользователь перейти назад по навигации
        public bool CanClickBack
        {
            // True whenever the frame exposes a NavigationService; the navigation history itself
            // is not inspected.
            get { return m_frame.NavigationService != null; }
        }

        // Определяет, можно ли перейти к следующему экрану
        public bool CanClickNext
        {
            // Reading this property has effects: ValidateTransfer sets ErrorMessage and may reload
            // RemovableDrives, so each read can refresh what the user sees.
            get
            {
                if (TransferInfo == null)
                    return false;
                if (SelectedDrive == null)
                    return false;
                return ValidateTransfer();
            }
        }

        // Команда кнопки
        public ICommand ClickCommand { get; private set; }

        // Текст ошибки
        public string ErrorMessage
        {
            get => m_errorMessage;
            set
            {
                // Because of the equality check, repeated CanClickNext reads that produce the same
                // message raise no further ErrorMessage notification.
                if (m_errorMessage == value)
                    return;
                m_errorMessage = value;
                RaisePropertyChanged("ErrorMessage");
            }
        }

        // Список доступных съёмных накопителей
        public ObservableCollection<UsbDriveInfo> RemovableDrives
        {
            get => m_removableDrives;
            set
            {
                // There is no equality check here. Every LoadRemovableDrives call builds a new
                // collection and always raises the notification, so bindings receive the whole new
                // list.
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

        // Информация о передаче
        public TransferInfo TransferInfo { get; private set; }

        #endregion

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Construction/destruction

        /// <summary>
        /// TransferInfo must already carry TransferSize, which LoadRemovableDrives uses, and
        /// SourcePath, which ValidateTransfer reads. Drives are loaded before the watcher starts,
        /// so the first insertion event counts against a filled list.
        /// </summary>
        public ExportOffloadViewModel(TransferInfo transferInfo, Frame frame, IFileSystem fileSystem, IUsbDeviceWatcher usbDeviceWatcher)
        {
            TransferInfo = transferInfo;
            m_usbWatcher = usbDeviceWatcher;
            m_fileSystem = fileSystem;
            m_frame = frame;
            LoadRemovableDrives();
            StartUsbWatcher();
            ClickCommand = new ExportOffloadCommand(this);
        }

        #endregion

        #region Public methods

        // Нажатие на кнопку "Назад"
        public void BackClicked()
        {
            // The watcher is detached first so drive events stop reloading this page's list once
            // it is left.
            StopUsbWatcher();
            m_frame.GoBack();
        }

        // Загрузка списка съёмных накопителей
        public void LoadRemovableDrives()
        {
            RemovableDrives = new ObservableCollection<UsbDriveInfo>(LoadDrives.LoadRemovableDrives());
            foreach (UsbDriveInfo drive in RemovableDrives)
            {
                // The difference must be strictly positive. 8,000,000,000 free bytes with a
                // 5,000,000,000-byte transfer gives true; free space exactly equal to the transfer
                // size gives false.
                drive.HasEnoughSpace = drive.TotalFreeSpace - TransferInfo.TransferSize > 0;
            }
        }

        // Нажатие на кнопку "Далее"
        public void NextClicked()
        {
            StopUsbWatcher();
            // For drive E:\ this gives E:\ followed by the UsbRootFolderName and OffloadFolderName
            // folders. SelectedDrive is dereferenced directly, and CanClickNext returns false
            // while it is null.
            TransferInfo.DestinationPath = System.IO.Path.Combine(SelectedDrive.Name, GlobalConstants.UsbRootFolderName, GlobalConstants.OffloadFolderName);
            m_frame.Navigate(new TransferView(TransferInfo, m_frame));
        }

        #endregion

        #region Events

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
            // A removal reloads once, with no count loop, so the list shows whatever drives are
            // present now.
            LoadRemovableDrives();
        }

        #endregion

        #region Utility

        // Проверка исходной папки и места на диске
        private bool ValidateTransfer()
        {
            // Checks run in order: the source folder exists, it holds at least one file, then its
            // size fits on the stick. The first failure sets ErrorMessage and returns false.
            if (!m_fileSystem.DirectoryExists(TransferInfo.SourcePath))
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoOffloadFolder;
                return false;
            }

            int fileCount = m_fileSystem.GetDirectoryFileCount(TransferInfo.SourcePath);
            if (fileCount == 0)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNoOffloadFilesToExport;
                return false;
            }

            long sourceFolderSize = m_fileSystem.GetDirectorySize(TransferInfo.SourcePath);
            // A null free-space value is treated as the selected stick being disconnected, so the
            // list is reloaded.
            long? driveAvailableFreeSpace = m_fileSystem.GetDriveAvailableFreeSpace(SelectedDrive.Name);
            if (driveAvailableFreeSpace == null)
            {
                ErrorMessage = GlobalConstants.ErrorMessageSelectedDriveNotConnected;
                LoadRemovableDrives();
                return false;
            }
            // Only a strictly larger folder fails: a 4,096-byte folder with 4,096 free bytes
            // passes.
            if (sourceFolderSize > driveAvailableFreeSpace)
            {
                ErrorMessage = GlobalConstants.ErrorMessageNotEnoughSpaceOnDrive;
                LoadRemovableDrives();
                return false;
            }
            // Clearing the message on success removes an error left by an earlier failed check.
            ErrorMessage = "";
            return true;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // Disposes the injected watcher. Its event handlers are detached only by BackClicked
            // or NextClicked.
            m_usbWatcher?.Dispose();
        }

        #endregion
    }
}
