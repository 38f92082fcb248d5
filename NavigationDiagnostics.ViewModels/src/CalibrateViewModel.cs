/*
 * Follows the unit's setup (calibration) progress: the setup status model is polled through the
 * comm service and each navigation-data event tells the view to read it again.
 */
using System.Collections.Generic;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class CalibrateViewModel : BindableBase
    {
        public CalibrateViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            SetupStatus = new SetupStatusModel();
            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.UIThread);
            navigationCommService.Register(SetupStatus);
        }

        public SetupStatusModel SetupStatus { get; }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            RaisePropertyChanged("SetupStatus");
        }
    }
}
