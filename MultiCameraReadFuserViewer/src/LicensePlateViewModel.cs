/*
 * Wraps one plate's data, read by two cameras, for WPF binding. Read texts, plate images, details
 * and background brushes for reads A and B are computed on every get from the LicensePlateData and
 * the report's settings. The ground truth and the legitimacy flag write straight through to that
 * data. The constructor subscribes to three sources: report settings changes re-raise the two
 * brushes, data property changes raise a blank PropertyChanged and then DataChanged, and
 * fused-read collection changes rebuild the fused-read view-model list. Routed commands for the
 * window's buttons are declared alongside.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows;

namespace MultiCameraReadFuserViewer
{
    /// <summary>
    /// A class that bridges license plate data and license plate view.
    /// </summary>
    public class LicensePlateViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Created once and only cleared and refilled afterwards, so a view bound to
        /// FusedReadsViewModels keeps seeing the same collection object.
        /// </summary>
        readonly ObservableCollection<FusedReadViewModel> m_fusedReadViewModels = new ObservableCollection<FusedReadViewModel>();
        int m_index;
        readonly LicensePlateData m_licensePlateData;
        readonly ReadFusingReport m_readFusingReport;

        /// <summary>
        /// Notifies that the license plate data changed.
        /// </summary>
        public event EventHandler DataChanged;

        /// <summary>
        /// Gets the brush determining the background of the read A.
        /// </summary>
        public Brush BackgroundBrushA
        {
            // Computed fresh on each get, so the view only updates when a PropertyChanged for this
            // name, or a blank one, is raised.
            get { return ViewUtilities.BackgroundBrush(ReadA, CorrectRead, m_readFusingReport.Settings); }
        }

        /// <summary>
        /// Gets the brush determining the background of the read B.
        /// </summary>
        public Brush BackgroundBrushB
        {
            get { return ViewUtilities.BackgroundBrush(ReadB, CorrectRead, m_readFusingReport.Settings); }
        }

        /// <summary>
        /// Gets the visibility of the copy read A button.
        /// </summary>
        public Visibility CopyReadAVisibility
        {
            // Shows only while the correct read is still "?" and read A has text. For example,
            // CorrectRead "?" with ReadA "AB123" gives Visible; after copying, CorrectRead is
            // "AB123" and it turns Hidden. Hidden keeps the button's layout space.
            get { return CorrectRead == "?" && !string.IsNullOrEmpty(ReadA) ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Gets the visibility of the copy read B button.
        /// </summary>
        public Visibility CopyReadBVisibility
        {
            get { return CorrectRead == "?" && !string.IsNullOrEmpty(ReadB) ? Visibility.Visible : Visibility.Hidden; }
        }

        /// <summary>
        /// Gets or sets the license plate correct read.
        /// </summary>
        public string CorrectRead
        {
            get { return m_licensePlateData.GroundTruth; }
            set
            {
                // An equal value returns early, so there is no write and no notification.
                if (CorrectRead == value)
                    return;

                m_licensePlateData.GroundTruth = value;
                // No name is passed and the parameter has no caller-name attribute, so the name is
                // null. WPF treats a null name as all properties changed, which also refreshes the
                // brushes and copy-button visibilities that depend on CorrectRead.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the details of the read fusing of A.
        /// </summary>
        public Dictionary<string, object> DetailsA
        {
            // Null when camera A has no read, because GetDetails returns null for a null read.
            get { return GetDetails(m_licensePlateData.ReadA); }
        }

        /// <summary>
        /// Gets the details of the read fusing of B.
        /// </summary>
        public Dictionary<string, object> DetailsB
        {
            get { return GetDetails(m_licensePlateData.ReadB); }
        }

        /// <summary>
        /// Notifies of change in a property.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the license plate's fusion.
        /// </summary>
        public ObservableCollection<FusedReadViewModel> FusedReadsViewModels
        {
            get { return m_fusedReadViewModels; }
            // Any assignment, including a two-way binding writing back, throws, so bindings to
            // this must be one-way.
            set { throw new Exception("Cannot set."); }
        }

        /// <summary>
        /// Gets or sets the index associated to the license plate view model.
        /// </summary>
        public int Index
        {
            get { return m_index; }
            set
            {
                if (m_index == value)
                    return;

                m_index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// Gets or set if the read is legitimate.
        /// </summary>
        public bool IsLegitimate
        {
            get { return m_licensePlateData.IsLegitimate; }
            set
            {
                if (IsLegitimate == value)
                    return;

                m_licensePlateData.IsLegitimate = value;
                // Same blank notification as CorrectRead, so every binding re-reads.
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets the license plate data.
        /// </summary>
        public LicensePlateData LicensePlate
        {
            get { return m_licensePlateData; }
        }

        /// <summary>
        /// Gets the license plate image of A.
        /// </summary>
        public BitmapSource PlateImageA
        {
            // The null-conditional yields null when camera A produced no read, leaving the image
            // empty.
            get { return m_licensePlateData.ReadA?.PlateImage; }
            set { throw new Exception("Cannot set."); }
        }

        /// <summary>
        /// Gets the license plate image of B.
        /// </summary>
        public BitmapSource PlateImageB
        {
            get { return m_licensePlateData.ReadB?.PlateImage; }
            set { throw new Exception("Cannot set."); }
        }

        /// <summary>
        /// Gets the license plate read of A.
        /// </summary>
        public string ReadA
        {
            // Null when read A is missing, which CopyReadAVisibility treats like an empty string.
            get { return m_licensePlateData.ReadA?.PlateRead; }
            set { throw new Exception("Cannot set."); }
        }

        /// <summary>
        /// Gets the license plate read of B.
        /// </summary>
        public string ReadB
        {
            get { return m_licensePlateData.ReadB?.PlateRead; }
            set { throw new Exception("Cannot set."); }
        }

        /// <summary>
        /// The view model for license plate at index, which has been read by 2 cameras.
        /// </summary>
        /// <param name="readFusingReport">The read fusing report.</param>
        /// <param name="licensePlateData">The license plate data.</param>
        /// <param name="index">The index in the read fusing report.</param>
        public LicensePlateViewModel(ReadFusingReport readFusingReport, LicensePlateData licensePlateData, int index)
        {
            m_readFusingReport = readFusingReport;
            m_licensePlateData = licensePlateData;

            // Set through the property before any handler is attached. With index 0 the setter
            // returns early because the field already holds 0.
            Index = index;

            // From here the report and the data hold references to this view model through these
            // handlers; nothing in this class detaches them.
            m_readFusingReport.SettingsChanged += OnReadFusingReportSettingsChanged;
            m_licensePlateData.PropertyChanged += OnLicensePlateDataChanged;

            // The list is built before subscribing, so it starts filled even if the collection
            // never changes.
            UpdateFusedReadsViewModel();
            m_licensePlateData.FusedReads.CollectionChanged += OnFusedReadsCollectionChanged;
        }

        void OnReadFusingReportSettingsChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(BackgroundBrushA));
            OnPropertyChanged(nameof(BackgroundBrushB));
        }

        void OnLicensePlateDataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raised with a null name, so every binding re-reads whichever data property changed.
            // DataChanged then tells owners that the underlying data was modified.
            OnPropertyChanged();

            DataChanged?.Invoke(this, new EventArgs());
        }

        void OnFusedReadsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Every collection change, even a single add, rebuilds the whole list rather than
            // applying the change.
            UpdateFusedReadsViewModel();
        }

        /// <summary>
        /// Copies the read A as correct read.
        /// </summary>
        public void CopyReadA()
        {
            // Goes through the CorrectRead setter, so equal values are ignored and a change
            // notifies all bindings. A null ReadA would set CorrectRead to null.
            CorrectRead = ReadA;
        }

        /// <summary>
        /// Copies the read B as correct read.
        /// </summary>
        public void CopyReadB()
        {
            CorrectRead = ReadB;
        }

        /// <summary>
        /// Triggers a property changed event.
        /// </summary>
        /// <param name="propertyName">Names the property that triggered the event.</param>
        public void OnPropertyChanged(string propertyName = null)
        {
            // A null propertyName, the default, signals that all properties changed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // get the details to be presented to the user.
        static Dictionary<string, object> GetDetails(ReadData readData)
        {
            // No read means no details to show in the read's tooltip.
            if (readData == null)
                return null;

            // create a dictionary that will be used to bind the details to a read's tooltip in the table interface.
            return new Dictionary<string, object>
            {
                { nameof(readData.TimeStamp), readData.TimeStamp },
                { nameof(readData.ConfidenceScore), readData.ConfidenceScore },
                { nameof(readData.Guid), readData.Guid },
            };
        }

        void UpdateFusedReadsViewModel()
        {
            // Clearing and re-adding raises collection notifications for each step, and each fused
            // read gets a new view model sharing this report and data.
            m_fusedReadViewModels.Clear();

            // Entries follow the order of FusedReads, and the placeholder below guarantees the
            // list is never empty.
            foreach (var fusedRead in m_licensePlateData.FusedReads)
                m_fusedReadViewModels.Add(new FusedReadViewModel(m_readFusingReport, m_licensePlateData, fusedRead));

            // add an empty view model when there is no fused read
            if (m_fusedReadViewModels.Count == 0)
                m_fusedReadViewModels.Add(new FusedReadViewModel(m_readFusingReport, m_licensePlateData, null));
        }
    }

    /// <summary>
    /// Class containing custom commands.
    /// </summary>
    public static class CustomCommands
    {
        /// <summary>
        /// A generic action command, used to bind buttons to necessary actions.
        /// </summary>
        public static readonly RoutedUICommand Action = new RoutedUICommand("Action", "Action", typeof(CustomCommands));

        /// <summary>
        /// Commands the window to configure fuzzy matching settings.
        /// </summary>
        public static readonly RoutedUICommand ConfigureFuzzyMatchingSettings = new RoutedUICommand("Configure fuzzy matching settings", "ConfigureFuzzyMatchinSettings", typeof(CustomCommands));

        /// <summary>
        /// Commands the window to save the report under a new name.
        /// </summary>
        public static readonly RoutedUICommand SaveAs = new RoutedUICommand("SaveAs", "SaveAs", typeof(CustomCommands));
    }
}
