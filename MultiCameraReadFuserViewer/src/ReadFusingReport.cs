using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// The opened report: its plates, their view models for the list, the fuzzy-matching settings
    /// and the performances computed from the annotations. It is the main window's DataContext.
    /// </summary>
    public class ReadFusingReport : INotifyPropertyChanged
    {
        /// <summary>
        /// Actions on the plate at the selected index of the unfiltered list.
        /// </summary>
        public enum ActionType
        {
            None,
            /// <summary>Read A becomes the correct read.</summary>
            CopyReadA,
            /// <summary>Read B becomes the correct read.</summary>
            CopyReadB,
            /// <summary>The plate and the next one are the same vehicle.</summary>
            MergeWithNext,
            /// <summary>Reads A and B of the plate are two vehicles.</summary>
            Split
        }

        readonly DispatcherWrapper m_dispatcherWrapper;
        readonly List<LicensePlateData> m_data = new List<LicensePlateData>();
        Settings m_settings = new Settings();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raised when the fuzzy-matching settings are replaced.
        /// </summary>
        public event EventHandler SettingsChanged;

        public ReadFusingReport(DispatcherWrapper dispatcherWrapper)
        {
            m_dispatcherWrapper = dispatcherWrapper;
        }

        public IList<LicensePlateData> Data => m_data;

        /// <summary>
        /// Kept as one collection, refilled on each open, so a filter set on its view stays.
        /// </summary>
        public ObservableCollection<LicensePlateViewModel> ViewModel { get; } = new ObservableCollection<LicensePlateViewModel>();

        public string Path { get; private set; }

        public bool IsModified { get; private set; }

        /// <summary>
        /// True while the report comes from a Patroller log, which saving must not overwrite.
        /// </summary>
        public bool ShouldAskForNewPath { get; private set; }

        public Settings Settings
        {
            get { return m_settings; }
            set
            {
                m_settings = value;
                SettingsChanged?.Invoke(this, EventArgs.Empty);
                OnPerformancesChanged();
            }
        }

        public Performances PerformancesA => PerformancesCalculator.CalculatePerformances(m_data, licensePlate => licensePlate.ReadA, Settings);

        public Performances PerformancesB => PerformancesCalculator.CalculatePerformances(m_data, licensePlate => licensePlate.ReadB, Settings);

        public FusionPerformances FusionPerformances => PerformancesCalculator.CalculateFusionPerformances(m_data, Settings);

        public bool CanExecute(ActionType action, int selectedIndex)
        {
            if (selectedIndex < 0 || selectedIndex >= m_data.Count)
                return false;

            LicensePlateData licensePlate = m_data[selectedIndex];
            switch (action)
            {
                case ActionType.CopyReadA:
                    return !string.IsNullOrEmpty(licensePlate.ReadA?.PlateRead);
                case ActionType.CopyReadB:
                    return !string.IsNullOrEmpty(licensePlate.ReadB?.PlateRead);
                case ActionType.MergeWithNext:
                    if (selectedIndex + 1 >= m_data.Count)
                        return false;
                    LicensePlateData next = m_data[selectedIndex + 1];
                    return (licensePlate.ReadA == null || next.ReadA == null) && (licensePlate.ReadB == null || next.ReadB == null);
                case ActionType.Split:
                    return licensePlate.ReadA != null && licensePlate.ReadB != null;
                default:
                    return false;
            }
        }

        public void Action(ActionType action, int selectedIndex)
        {
            LicensePlateData licensePlate = m_data[selectedIndex];
            switch (action)
            {
                case ActionType.CopyReadA:
                    ViewModel[selectedIndex].CopyReadA();
                    break;
                case ActionType.CopyReadB:
                    ViewModel[selectedIndex].CopyReadB();
                    break;
                case ActionType.MergeWithNext:
                    LicensePlateData next = m_data[selectedIndex + 1];
                    if (licensePlate.ReadA == null)
                        licensePlate.ReadA = next.ReadA;
                    if (licensePlate.ReadB == null)
                        licensePlate.ReadB = next.ReadB;
                    foreach (ReadData fusedRead in next.FusedReads)
                        licensePlate.FusedReads.Add(fusedRead);
                    if (licensePlate.GroundTruth == "?")
                        licensePlate.GroundTruth = next.GroundTruth;
                    m_data.RemoveAt(selectedIndex + 1);
                    ViewModel.RemoveAt(selectedIndex + 1);
                    break;
                case ActionType.Split:
                    // Read B leaves with the fused reads that came from it.
                    LicensePlateData other = new LicensePlateData { ReadB = licensePlate.ReadB, IsLegitimate = licensePlate.IsLegitimate };
                    foreach (ReadData fusedRead in licensePlate.FusedReads.Where(read => read.Guid == other.ReadB.Guid).ToList())
                    {
                        licensePlate.FusedReads.Remove(fusedRead);
                        other.FusedReads.Add(fusedRead);
                    }
                    licensePlate.ReadB = null;
                    m_data.Insert(selectedIndex + 1, other);
                    ViewModel.Insert(selectedIndex + 1, CreateViewModel(other, selectedIndex + 1));
                    break;
                default:
                    return;
            }

            for (int index = 0; index < ViewModel.Count; ++index)
                ViewModel[index].Index = index;
            OnDataChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the loading thread; the plates are handed to the view on the UI thread.
        /// </summary>
        public void OpenReport(string path, string side, DateTime? minDateTime, DateTime? maxDateTime, IProgressWindow progress)
        {
            List<LicensePlateData> data = ReadFusingReportSerializer.Read(path, side, minDateTime, maxDateTime, Settings, progress, out bool isAnnotated);
            m_dispatcherWrapper.Invoke(() =>
            {
                m_data.Clear();
                m_data.AddRange(data);
                ViewModel.Clear();
                for (int index = 0; index < m_data.Count; ++index)
                    ViewModel.Add(CreateViewModel(m_data[index], index));

                Path = path;
                ShouldAskForNewPath = !isAnnotated;
                IsModified = false;
                OnPropertyChanged(nameof(Path));
                OnPerformancesChanged();
            });
        }

        public void SaveFusingReport(string path, IProgressWindow progress)
        {
            ReadFusingReportSerializer.Write(path, m_data, progress);
            m_dispatcherWrapper.Invoke(() =>
            {
                Path = path;
                ShouldAskForNewPath = false;
                IsModified = false;
                OnPropertyChanged(nameof(Path));
            });
        }

        LicensePlateViewModel CreateViewModel(LicensePlateData licensePlate, int index)
        {
            LicensePlateViewModel licensePlateViewModel = new LicensePlateViewModel(this, licensePlate, index);
            licensePlateViewModel.DataChanged += OnDataChanged;
            return licensePlateViewModel;
        }

        void OnDataChanged(object sender, EventArgs e)
        {
            IsModified = true;
            OnPerformancesChanged();
        }

        void OnPerformancesChanged()
        {
            OnPropertyChanged(nameof(PerformancesA));
            OnPropertyChanged(nameof(PerformancesB));
            OnPropertyChanged(nameof(FusionPerformances));
        }

        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
