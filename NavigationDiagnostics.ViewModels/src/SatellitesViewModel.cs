/*
 * Drives the satellite chart and its statistics. A toggle writes the enable-satellite setting to
 * the board through the comm service. When reporting is on, it registers SatellitesMonitor and
 * subscribes to data updates. Each update runs on the UI thread under a lock on SatellitesMonitor,
 * recomputes the counters and rebuilds the chart's single column series. A connection change reads
 * the setting back from the board, repeats the same register or unregister step and enables the
 * buttons. Reset clears the counters, and the dump command writes the chart to a PNG and announces
 * it through a static event.
 */
using System;
using log4net;
using System.Reflection;
using Prism.Mvvm;
using Prism.Commands;
using Prism.Events;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Media;

using OxyPlot;
using OxyPlot.Wpf;
using OxyPlot.Axes;
using OxyPlot.Series;

using NavigationDiagnostics.Models;
using static NavigationDiagnostics.Models.SatellitesModel;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;


namespace NavigationDiagnostics.ViewModels
{
    public class SatellitesViewModel : BindableBase
    {
        #region Fields

        private readonly INavigationCommService m_navigationCommService;
        private readonly IEventAggregator m_eventAggregator;

        /// <summary>
        /// Set only once data arrives and stays true afterwards; it gates the image dump so nothing
        /// is exported before the first update.
        /// </summary>
        private bool _HasData;
        /// <summary>
        /// Time of the latest data update; the dump file name uses it instead of the time of the
        /// export.
        /// </summary>
        private DateTime _lastUpdateTime;
        private const string CHART_PNG_TIMESTAMP_FORMAT = "yyyyMMdd_HHmmss";
        /// <summary>
        /// The name is the timestamp followed by _NavSat.png with no folder, so the file is written
        /// relative to the process's current directory.
        /// </summary>
        private const string CHART_PNG_NAME = "{0}_NavSat.png";

        // Other readonly fields
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion


        /// <summary>
        /// Values above zero in CurrentValue mean satellite reporting is on; NewValue carries what
        /// is sent to the board.
        /// </summary>
        public EnableNavSatMessageModel EnableSatMessage { get; } = new EnableNavSatMessageModel();


        /// <summary>
        /// Starts light gray; it is switched to white while reporting is enabled and back to gray
        /// when disabled.
        /// </summary>
        public PlotModel SatellitesPlot { get; } = new PlotModel { Background = OxyColors.LightGray };


        public SatellitesViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            SatellitesMonitor = new SatellitesModel();
            SatellitesImageDump = new DelegateCommand(OnSatellitesImageDump);
            ResetStatsCmd = new DelegateCommand(OnResetStats);
            m_navigationCommService = navigationCommService;

            // default settings
            _HasData = false;

            // Must run before any update, because UpdateGraph replaces Series[0] and looks up the
            // axis keyed SatID that CreateGraph adds.
            CreateGraph();

            m_eventAggregator = eventAggregator;
            // Refresh the satellite message state when the connection state has changed
            m_eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe(OnConnectionStateChanged, ThreadOption.UIThread);
        }
        #region Properties
        public SatellitesModel SatellitesMonitor { get; }
        /// <summary>
        /// Static, so a handler attached here hears dumps from every instance; the sender is the
        /// view model that wrote the file.
        /// </summary>
        public static event EventHandler<SatelliteImageDumpEventArgs> ImageDumped;
        public ICommand SatellitesImageDump { get; private set; }
        public ICommand ResetStatsCmd { get; private set; }
        public bool EnableSatMsgButton { get; set; }
        public bool EnableResetStatsButton { get; set; }
        public bool EnableDumpButton { get; set; }
        public bool EnableOnlyUsedSvButton { get; set; }
        /// <summary>
        /// Read only by UpdateGraph, so changing it takes effect at the next data update rather
        /// than redrawing at once.
        /// </summary>
        public bool OnlyUsedSV { get; set; }
        public bool EnableSatMsgUICmd
        {
            get
            {
                return EnableSatMessage.CurrentValue > 0;
            }
            // Sends the value to the board first and records it as current only afterwards, so if
            // Set throws, the current value, registration and subscription stay as they were.
            set
            {
                EnableSatMessage.NewValue = value ? 1 : 0;
                m_navigationCommService.Set(EnableSatMessage);
                EnableSatMessage.CurrentValue = EnableSatMessage.NewValue;
                if (value == true)
                {
                    SatellitesPlot.Background = OxyColors.White;
                    m_navigationCommService.Register(SatellitesMonitor);
                    m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.UIThread);
                }
                else
                {
                    SatellitesPlot.Background = OxyColors.LightGray;
                    m_navigationCommService.Unregister(SatellitesMonitor);
                    m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Unsubscribe(OnNavigationDataUpdated);
                }
            }
        }

        public string SatStatsNbSat { get { return currentNbSat.ToString(); } }
        public string SatStatsNbSatUsed { get { return currentNbSatUsed.ToString(); } }
        public string SatStatsMaxNbSatUsed { get { return maxNbSatUsed.ToString(); } }
        public string SatStatsCnoMean { get { return currentCnoMean.ToString(); } }
        public string SatStatsCnoMeanMax { get { return maxCnoMean.ToString(); } }
        #endregion

        #region Event handling

        /// <summary>
        /// The payload is ignored; all values are read from SatellitesMonitor, under the same lock
        /// that OnResetStats takes.
        /// </summary>
        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            lock (SatellitesMonitor)
            {
                _HasData = true;
                _lastUpdateTime = DateTime.Now;
                UpdateCounters();
                UpdateGraph(SatellitesPlot);
            }
        }
        #endregion


        #region Local functions

        /// <summary>
        /// Builds a placeholder chart: one blue zero column over a category labeled na, so
        /// something is shown before any data arrives.
        /// </summary>
        private void CreateGraph()
        {
            // NavSat graph data
            ColumnSeries FnavSat = new ColumnSeries
            {
                ItemsSource = new List<ColumnItem> { new ColumnItem { Value = 0, Color = OxyColors.Blue, } }
                , LabelFormatString = "{0:0}"
            };
            SatellitesPlot.Series.Add(FnavSat);

            // Axes
            // CategoryAxis BO
            CategoryAxis SatID = new CategoryAxis
            {
                Position = AxisPosition.Bottom,
                Key = "SatID",
                IsPanEnabled = false,
                IsZoomEnabled = false,
                IsAxisVisible = true,
                ItemsSource = new string[] { "na" }
            };
            SatellitesPlot.Axes.Add(SatID);

            // CategoryAxis Carrier Noise
            CategoryAxis CarrierNoise = new CategoryAxis
            {
                Position = AxisPosition.Left,
                Key = "CNO",
                Minimum = 0,
                Maximum = 60,
                MajorStep = 10,
                IsPanEnabled = false,
                IsZoomEnabled = false,
                IsAxisVisible = true,
                MajorGridlineStyle = LineStyle.Dot,
                LabelFormatter = (d) => { return string.Format("{0}", d); }
            };
            // The left axis is fixed to 0 to 60 in steps of 10 with pan and zoom off, so the scale
            // stays put between updates.
            SatellitesPlot.Axes.Add(CarrierNoise);

            SatellitesPlot.DefaultFontSize = 18;
        }

        /// <summary>
        /// Current values are overwritten on each update; the max values only grow until
        /// OnResetStats zeroes them.
        /// </summary>
        private int currentNbSat;
        private int currentNbSatUsed;
        private int maxNbSatUsed;
        private int currentCnoMean;
        private int maxCnoMean;

        /// <summary>
        /// Counts used satellites among the first NbSatellites entries, also bounded by the list
        /// length, and averages their cno with integer division. Example: used entries with cno 40,
        /// 35 and 32 give a total of 107 and a mean of 35. With none used, the mean stays 0.
        /// </summary>
        private void UpdateCounters()
        {
            currentNbSat = SatellitesMonitor.StatusData.NbSatellites;
            currentNbSatUsed = 0;
            currentCnoMean = 0;
            var totalCno = 0;
            for (var j = 0; j < currentNbSat && j < SatellitesMonitor.StatusData.satInfos.Count; j++)
            {
                if (SatellitesMonitor.StatusData.satInfos[j].svUsed)
                {
                    currentNbSatUsed++;
                    totalCno = totalCno + SatellitesMonitor.StatusData.satInfos[j].cno;
                }
            }
            if (currentNbSatUsed > 0) currentCnoMean = totalCno / currentNbSatUsed;

            // Running peaks across updates; the peak used count and the peak mean can come from
            // different updates.
            maxNbSatUsed = currentNbSatUsed > maxNbSatUsed ? currentNbSatUsed : maxNbSatUsed;
            maxCnoMean = currentCnoMean > maxCnoMean ? currentCnoMean : maxCnoMean;

            RaisePropertyChanged("SatStatsNbSat");
            RaisePropertyChanged("SatStatsNbSatUsed");
            RaisePropertyChanged("SatStatsMaxNbSatUsed");
            RaisePropertyChanged("SatStatsCnoMean");
            RaisePropertyChanged("SatStatsCnoMeanMax");
        }

        /// <summary>
        /// Builds a fresh series on every update, with used satellites green and unused ones blue;
        /// unused ones are dropped when OnlyUsedSV is set. IDs are added in the same order as
        /// columns, so column k sits over satIDList[k]. Example: (ID 5, used, cno 40) and (ID 9,
        /// unused, cno 20) give green 40 over 5 and blue 20 over 9; with OnlyUsedSV only the first
        /// remains.
        /// </summary>
        private void UpdateGraph(PlotModel plot)
        {
            ColumnSeries FnavSat = new ColumnSeries
            {
                LabelFormatString = "{0:0}"
            };
            CategoryAxis xaxis = SatellitesPlot.GetAxisOrDefault("SatID", plot.DefaultXAxis) as CategoryAxis;
            var nbSat = SatellitesMonitor.StatusData.satInfos.Count;
            // An empty list empties both the axis labels and the columns, clearing the chart.
            if (nbSat <= 0)
            {
                xaxis.ItemsSource = new List<int>();
                FnavSat.Items.Clear();
            }
            else
            {
                var satIDList = new List<int>(nbSat);
                for (var j = 0; j < nbSat; j++)
                {
                    if (SatellitesMonitor.StatusData.satInfos[j].svUsed)
                    {
                        FnavSat.Items.Add(new ColumnItem { Value = SatellitesMonitor.StatusData.satInfos[j].cno, Color = OxyColors.Green });
                        satIDList.Add(SatellitesMonitor.StatusData.satInfos[j].ID);
                    }
                    else
                    {
                        if (!OnlyUsedSV)
                        {
                            FnavSat.Items.Add(new ColumnItem { Value = SatellitesMonitor.StatusData.satInfos[j].cno, Color = OxyColors.Blue });
                            satIDList.Add(SatellitesMonitor.StatusData.satInfos[j].ID);
                        }
                    }
                }
                xaxis.ItemsSource = satIDList;
            }
            // Replacing index 0 keeps exactly one series; InvalidatePlot(true) makes the chart
            // reread the new items and labels.
            plot.Series[0] = FnavSat;
            plot.InvalidatePlot(true);
        }


        /// <summary>
        /// On connect, it reads the board's setting into EnableSatMessage and raises
        /// EnableSatMsgUICmd, so the toggle shows the board state without writing it back. It then
        /// mirrors the setter's register or unregister step. On disconnect only the button flags
        /// change.
        /// </summary>
        private void OnConnectionStateChanged(bool isConnected)
        {
            if (isConnected)
            {
                EnableSatMsgButton = true;
                m_navigationCommService.Get(EnableSatMessage);
                RaisePropertyChanged("EnableSatMsgUICmd");
                if(EnableSatMessage.CurrentValue > 0)
                {
                    SatellitesPlot.Background = OxyColors.White;
                    m_navigationCommService.Unregister(SatellitesMonitor);
                    m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Unsubscribe(OnNavigationDataUpdated);
                    m_navigationCommService.Register(SatellitesMonitor);
                    m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.UIThread);
                }
                else
                {
                    SatellitesPlot.Background = OxyColors.LightGray;
                    m_navigationCommService.Unregister(SatellitesMonitor);
                    m_eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Unsubscribe(OnNavigationDataUpdated);
                }
            }
            EnableSatMsgButton = isConnected;
            EnableDumpButton = isConnected;
            EnableResetStatsButton = isConnected;
            EnableOnlyUsedSvButton = isConnected;
            // The button flags are plain properties, so each needs its own notification for the
            // view to refresh.
            RaisePropertyChanged("EnableSatMsgButton");
            RaisePropertyChanged("EnableDumpButton");
            RaisePropertyChanged("EnableResetStatsButton");
            RaisePropertyChanged("EnableOnlyUsedSvButton");
        }

        /// <summary>
        /// The lock keeps a reset from interleaving with a counter update; the next update refills
        /// the current values, and the peaks restart from there.
        /// </summary>
        private void OnResetStats()
        {
            lock (SatellitesMonitor)
            {
                maxNbSatUsed = 0;
                maxCnoMean = 0;
                currentNbSatUsed = 0;
                currentCnoMean = 0;
                currentNbSat = 0;
                RaisePropertyChanged("SatStatsNbSat");
                RaisePropertyChanged("SatStatsNbSatUsed");
                RaisePropertyChanged("SatStatsMaxNbSatUsed");
                RaisePropertyChanged("SatStatsCnoMean");
                RaisePropertyChanged("SatStatsCnoMeanMax");
            }
        }

        /// <summary>
        /// Does nothing before the first update. The PNG takes the plot view's current background,
        /// so it is white or gray as on screen; this needs the model shown in a WPF PlotView.
        /// Export errors are logged as warnings, and ImageDumped is then not raised.
        /// </summary>
        private void OnSatellitesImageDump()
        {
            if (_HasData)
            {
                LOGGER.Info("Dump Satellite charts into file:");
                var pngExporter = new PngExporter { Width = 900, Height = 600, Background = ((PlotView)SatellitesPlot.PlotView).Background.ToOxyColor() };
                var fileDate = _lastUpdateTime.ToString(CHART_PNG_TIMESTAMP_FORMAT);
                // A second dump with no new update in between reuses the same timestamp and so the
                // same file name.
                var filePath = string.Format(CHART_PNG_NAME, fileDate);
                try
                {
                    LOGGER.Info(filePath);
                    pngExporter.ExportToFile(SatellitesPlot, filePath);
                    ImageDumped?.Invoke(this, new SatelliteImageDumpEventArgs(filePath));
                }
                catch (Exception e)
                {
                    LOGGER.Warn("Failed to export chart to file", e);
                }
            }
        }
        #endregion
    }
}
