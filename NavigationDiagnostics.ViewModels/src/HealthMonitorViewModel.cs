/*
 * Shows the unit's supply voltages and temperatures, each judged against its configured limits
 * (DoubleValueWithNameAndUnitsAndThresholds.State), and the unit's event log. Both models are
 * polled through the comm service. A board-type change rebuilds the channel list for that board.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class HealthMonitorViewModel : BindableBase
    {
        public HealthMonitorViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            HealthMonitor = new HealthMonitorModel();
            Blob = new BlobModel();
            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.UIThread);
            eventAggregator.GetEvent<BoardTypeChangedEvent>().Subscribe(OnBoardTypeChanged, ThreadOption.UIThread);
            navigationCommService.Register(HealthMonitor);
            navigationCommService.Register(Blob);
        }

        public HealthMonitorModel HealthMonitor { get; }

        public BlobModel Blob { get; }

        /// <summary>
        /// One entry per channel, in response order; each gives its name, value, units, limits
        /// and indicator state.
        /// </summary>
        public List<DoubleValueWithNameAndUnitsAndThresholds> StatusValues { get; private set; } = new List<DoubleValueWithNameAndUnitsAndThresholds>();

        public ObservableCollection<BlobEventItem> BlobEvents { get; } = new ObservableCollection<BlobEventItem>();

        private void OnBoardTypeChanged(BoardTypeId boardTypeId)
        {
            if (boardTypeId == BoardTypeId.NotDetected)
                return;
            lock (HealthMonitor)
            {
                HealthMonitor.InitStatusDataDict(boardTypeId);
            }
        }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            lock (HealthMonitor)
            {
                StatusValues = HealthMonitor.StatusData.OrderBy(kv => kv.Key).Select(kv => kv.Value).ToList();
            }
            lock (Blob.BlobEventListLock)
            {
                BlobEvents.AddRange(Blob.BlobEventList.Skip(BlobEvents.Count));
            }
            RaisePropertyChanged("StatusValues");
        }
    }
}
