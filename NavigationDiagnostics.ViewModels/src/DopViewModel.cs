/*
 * Builds one tile per dilution-of-precision entry and registers the model with the communication
 * service. On each navigation-data event it refreshes every tile's value while holding the model's
 * lock. Tiles are created once in the constructor from the dictionary's keys, so updates expect
 * the same keys to be present.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class DopViewModel : BindableBase
    {
        private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public ObservableCollection<DataToggleButton> DopDataButtons { get; } = new ObservableCollection<DataToggleButton>();

        public DopViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            DopMonitor = new DopModel();

            CreateButtons(DopDataButtons, DopMonitor.DopData);
            
            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.PublisherThread);

            navigationCommService.Register(DopMonitor);
        }

        public DopModel DopMonitor { get; }

        private void CreateButtons(ObservableCollection<DataToggleButton> buttons, Dictionary<int, DoubleValueWithNameAndUnits> data)
        {
            foreach (KeyValuePair<int, DoubleValueWithNameAndUnits> kvp in data)
            {
                // The dictionary key becomes the tile id, which is used later to look the value
                // up.
                DataToggleButton button = new DataToggleButton(kvp.Value.Name, kvp.Value.Units, kvp.Key);
                buttons.Add(button);
            }
        }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            lock (DopMonitor)
            {
                UpdateButtons(DopDataButtons, DopMonitor.DopData);
            }
        }

        private void UpdateButtons(IEnumerable<DataToggleButton> buttons, Dictionary<int, DoubleValueWithNameAndUnits> data)
        {
            foreach (DataToggleButton button in buttons)
            {
                // The indexer throws KeyNotFoundException for an id that has left the dictionary.
                if (data[button.Id].NeedFixedPoint)
                {
                    button.DoubleValue = data[button.Id].Value;
                    // Overrides the invariant text set by DoubleValue with one decimal in the
                    // current culture: 1.2345 shows as 1.2.
                    button.StringValue = string.Format("{0:F1}", data[button.Id].Value);
                }
                else
                {
                    button.DoubleValue = data[button.Id].Value;
                }

                // Every update resets the background and AddedToSeries on all tiles.
                button.Reset();
            }
        }
    }
}
