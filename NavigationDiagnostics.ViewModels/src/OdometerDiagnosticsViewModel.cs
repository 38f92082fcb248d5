/*
 * Shows the wheel-tick periods that the unit measured, as a column chart refreshed on each
 * navigation-data event while the periods model is registered with the comm service. The dump
 * command writes the chart as <timestamp>_WtPeriods.png and raises the static ImageDumped, which
 * the telemetry logger uses to file the image with the current test case.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;
using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using OxyPlot.Wpf;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class OdometerDiagnosticsViewModel : BindableBase
    {
        private const string CHART_PNG_TIMESTAMP_FORMAT = "yyyyMMdd_HHmmss";
        private const string CHART_PNG_NAME = "{0}_WtPeriods.png";
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly INavigationCommService m_navigationCommService;
        private bool m_hasData;
        private DateTime m_lastUpdateTime;

        public static event EventHandler<OdoDiagImageDumpEventArgs> ImageDumped;

        public OdometerDiagnosticsViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            m_navigationCommService = navigationCommService;
            WheelTickPeriods = new WheelTickPeriodsModel();
            WheelTickPeriodsImageDump = new DelegateCommand(OnWheelTickPeriodsImageDump);

            WheelTickPeriodsPlot.Series.Add(new ColumnSeries { ItemsSource = new List<ColumnItem>() });
            WheelTickPeriodsPlot.Axes.Add(new CategoryAxis { Position = AxisPosition.Bottom, Key = "Index", IsAxisVisible = false });
            WheelTickPeriodsPlot.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Minimum = 0, Title = "Period" });

            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.UIThread);
            m_navigationCommService.Register(WheelTickPeriods);
        }

        public WheelTickPeriodsModel WheelTickPeriods { get; }

        public PlotModel WheelTickPeriodsPlot { get; } = new PlotModel { Background = OxyColors.White };

        public ICommand WheelTickPeriodsImageDump { get; private set; }

        public int NbWheelTickPeriods { get; private set; }

        public int MaxWheelTickPeriod { get; private set; }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            lock (WheelTickPeriods)
            {
                var items = new List<ColumnItem>();
                for (int i = 0; i < WheelTickPeriods.WtPeriodsLength; i++)
                {
                    items.Add(new ColumnItem(WheelTickPeriods.WtPeriodsArray[i])
                    {
                        Color = i == WheelTickPeriods.IndexMaxWtPeriods ? OxyColors.OrangeRed : OxyColors.SteelBlue
                    });
                }
                ((ColumnSeries)WheelTickPeriodsPlot.Series[0]).ItemsSource = items;
                NbWheelTickPeriods = WheelTickPeriods.WtPeriodsLength;
                MaxWheelTickPeriod = NbWheelTickPeriods > 0 ? WheelTickPeriods.WtPeriodsArray[WheelTickPeriods.IndexMaxWtPeriods] : 0;
                m_hasData = true;
                m_lastUpdateTime = DateTime.Now;
            }
            WheelTickPeriodsPlot.InvalidatePlot(true);
            RaisePropertyChanged("NbWheelTickPeriods");
            RaisePropertyChanged("MaxWheelTickPeriod");
        }

        private void OnWheelTickPeriodsImageDump()
        {
            if (m_hasData)
            {
                var pngExporter = new PngExporter { Width = 900, Height = 600, Background = WheelTickPeriodsPlot.Background };
                var filePath = string.Format(CHART_PNG_NAME, m_lastUpdateTime.ToString(CHART_PNG_TIMESTAMP_FORMAT));
                try
                {
                    LOGGER.Info("Dump wheel-tick periods chart into file: " + filePath);
                    pngExporter.ExportToFile(WheelTickPeriodsPlot, filePath);
                    ImageDumped?.Invoke(this, new OdoDiagImageDumpEventArgs(filePath));
                }
                catch (Exception e)
                {
                    LOGGER.Warn("Failed to export chart to file", e);
                }
            }
        }
    }
}
