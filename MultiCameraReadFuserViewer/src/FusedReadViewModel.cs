using System.ComponentModel;
using System.Windows.Media;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// One read the fuser output for a plate, or a placeholder (null read) when it output none.
    /// Its background follows the plate's ground truth and the report's settings.
    /// </summary>
    public class FusedReadViewModel : INotifyPropertyChanged
    {
        readonly LicensePlateData m_licensePlateData;
        readonly ReadData m_readData;
        readonly ReadFusingReport m_readFusingReport;

        public event PropertyChangedEventHandler PropertyChanged;

        public FusedReadViewModel(ReadFusingReport readFusingReport, LicensePlateData licensePlateData, ReadData readData)
        {
            m_readFusingReport = readFusingReport;
            m_licensePlateData = licensePlateData;
            m_readData = readData;

            m_readFusingReport.SettingsChanged += (sender, e) => OnPropertyChanged(nameof(BackgroundBrush));
            m_licensePlateData.PropertyChanged += (sender, e) => OnPropertyChanged(nameof(BackgroundBrush));
        }

        public Brush BackgroundBrush
        {
            get { return ViewUtilities.BackgroundBrush(FusedRead, m_licensePlateData.GroundTruth, m_readFusingReport.Settings); }
        }

        public string FusedRead
        {
            get { return m_readData?.PlateRead; }
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
