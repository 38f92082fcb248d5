/*
 * Holds the user's choices for one transfer (task, source and destination paths, where the tool
 * runs, and size) and raises PropertyChanged from each setter that changes a value, so pages can
 * bind to it. Setting TransferSize also refreshes TransferSizeString. The two static helpers map
 * the task to the images shown for the two ends of the transfer.
 */
using System.ComponentModel;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Enums;
using Lantedor.Qualazo.Tools.PatrollerTransferTool.Formatters;

namespace Lantedor.Qualazo.Tools.PatrollerTransferTool.Models
{
    public class TransferInfo : INotifyPropertyChanged
    {
        #region Members

        private string m_destinationPath;
        private ToolLocation m_ranFrom;
        private string m_sourcePath;
        private long m_transferSize;
        private string m_transferSizeString;
        private TransferTask m_transferTask;

        #endregion Members

        #region Properties

        public string DestinationPath
        {
            get { return m_destinationPath; }
            set
            {
                // String == compares ordinally, so assigning the same path again raises nothing.
                if (value == m_destinationPath) return;
                m_destinationPath = value;
                OnPropertyChanged("DestinationPath");
            }
        }

        public ToolLocation RanFrom
        {
            get { return m_ranFrom; }
            set
            {
                if (value == m_ranFrom) return;
                m_ranFrom = value;
                OnPropertyChanged("RanFrom");
            }
        }

        public string SourcePath
        {
            get { return m_sourcePath; }
            set
            {
                if (value == m_sourcePath) return;
                m_sourcePath = value;
                OnPropertyChanged("SourcePath");
            }
        }

        public long TransferSize
        {
            get { return m_transferSize; }
            set
            {
                if (value == m_transferSize) return;
                m_transferSize = value;

                // The formatted text is updated, with its own notification, before TransferSize is
                // announced, so a handler of TransferSize already sees the matching string.
                TransferSizeString = ByteFormatter.FormatBytes(value);

                OnPropertyChanged("TransferSize");
            }
        }

        /// <summary>
        /// Can also be set directly, but it is overwritten the next time TransferSize changes.
        /// </summary>
        public string TransferSizeString
        {
            get { return m_transferSizeString; }
            set
            {
                if (value == m_transferSizeString) return;
                m_transferSizeString = value;
                OnPropertyChanged("TransferSizeString");
            }
        }

        public TransferTask TransferTask
        {
            get { return m_transferTask; }
            set
            {
                if (value == m_transferTask) return;
                m_transferTask = value;
                OnPropertyChanged("TransferTask");
            }
        }

        #endregion Properties

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion Events

        #region Method

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means an unsubscribe on another thread between the
            // null check and the call cannot lead to a null invocation.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Image for the side the data comes from: Patroller.png for offload export,
        /// ExternalDevice.png for both imports and ServiceLprManager.png for settings export. A
        /// null argument or a task outside these cases returns string.Empty.
        /// </summary>
        public static string GetSourceImage(TransferInfo transferInfo)
        {
            if (transferInfo != null)
            switch (transferInfo.TransferTask)
            {
                case TransferTask.ExportOffload:
                    return "../Resources/Images/Patroller.png";

                case TransferTask.ImportOffload:
                case TransferTask.ImportSettings:
                    return "../Resources/Images/ExternalDevice.png";

                case TransferTask.ExportSettings:
                    return "../Resources/Images/ServiceLprManager.png";
            }

            return string.Empty;
        }

        /// <summary>
        /// Image for the side the data goes to; for example, ImportOffload pairs ExternalDevice.png
        /// from GetSourceImage with ServiceLprManager.png here.
        /// </summary>
        public static string GetDestinationImage(TransferInfo transferInfo)
        {
            if (transferInfo != null)
            switch (transferInfo.TransferTask)
            {
                case TransferTask.ExportOffload:
                case TransferTask.ExportSettings:
                    return "../Resources/Images/ExternalDevice.png";

                case TransferTask.ImportOffload:
                    return "../Resources/Images/ServiceLprManager.png";

                case TransferTask.ImportSettings:
                    return "../Resources/Images/Patroller.png";
            }

            return string.Empty;
        }

        #endregion Method
    }
}
