/*
 * Creates the vehicle-bus diagnostics model and registers it with the communication service. On
 * each navigation-data event it raises a change for the whole model, so bindings re-read its
 * values. The model object itself is never replaced; only the notification tells the view to
 * refresh.
 */
using System.Collections.Generic;
using System.Reflection;

using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Events;
using Prism.Mvvm;

namespace NavigationDiagnostics.ViewModels
{
    public class CanObd2DiagnosticsViewModel : BindableBase
    {
        private readonly INavigationCommService m_navCommSrv;

        private static readonly ILog LOGGER = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public CanObd2DiagnosticsViewModel(IEventAggregator eventAggregator, INavigationCommService navigationCommService)
        {
            m_navCommSrv = navigationCommService;

            eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe(OnNavigationDataUpdated, ThreadOption.PublisherThread);

            CanObd2Diagnostics = new CanObd2DiagnosticsModel();
            // Registered once in the constructor, and nothing here unregisters it.
            navigationCommService.Register(CanObd2Diagnostics);
        }

        public CanObd2DiagnosticsModel CanObd2Diagnostics { get; }

        private void OnNavigationDataUpdated(IEnumerable<INavigationField> diagnosticsList)
        {
            RaisePropertyChanged("CanObd2Diagnostics");
        }
    }
}
