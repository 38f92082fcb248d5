using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// One plate seen by the two cameras of a side: the read of camera A (index 0), the read of
    /// camera B (index 1), the reads the fuser output for it, and the user's annotation.
    /// </summary>
    public class LicensePlateData : INotifyPropertyChanged
    {
        ReadData m_readA;
        ReadData m_readB;
        string m_groundTruth = "?";
        bool m_isLegitimate = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public ReadData ReadA
        {
            get { return m_readA; }
            set { m_readA = value; OnPropertyChanged(nameof(ReadA)); }
        }

        public ReadData ReadB
        {
            get { return m_readB; }
            set { m_readB = value; OnPropertyChanged(nameof(ReadB)); }
        }

        /// <summary>
        /// The correct plate: "" when there is no plate, "!" for a duplicate, "?" while not yet
        /// annotated.
        /// </summary>
        public string GroundTruth
        {
            get { return m_groundTruth; }
            set
            {
                if (m_groundTruth == value)
                    return;
                m_groundTruth = value;
                OnPropertyChanged(nameof(GroundTruth));
            }
        }

        /// <summary>
        /// Only legitimate plates are counted in the performances.
        /// </summary>
        public bool IsLegitimate
        {
            get { return m_isLegitimate; }
            set
            {
                if (m_isLegitimate == value)
                    return;
                m_isLegitimate = value;
                OnPropertyChanged(nameof(IsLegitimate));
            }
        }

        public ObservableCollection<ReadData> FusedReads { get; } = new ObservableCollection<ReadData>();

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
