/*
 * Holds the GPS diagnostics, GPS version and navigation-board version models and keeps their
 * bindings current. The diagnostics model is registered with the comm service at construction.
 * Each NavigationDataUpdatedEvent re-raises its change notification, and each switch to connected
 * fetches both version models and logs the GPS one. Both events are handled on the UI thread, so
 * the notifications reach the bindings there.
 */
using log4net;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Input;

namespace NavigationDiagnostics.ViewModels
{
	public class GpsViewModel : BindableBase
	{
		private readonly INavigationCommService m_navigationCommService;
		public GpsDiagnosticsModel GpsDiagnostics { get; }
		public GpsVersionModel     GpsVersion     { get; }
		public NavigationVersion   NavVersion     { get; }

		public ICommand ResetUptimeCounterResetCountCommand { get; private set; }
		private static readonly ILog LOGGER = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
		
		public GpsViewModel( IEventAggregator eventAggregator, INavigationCommService navigationCommService )
		{
			GpsDiagnostics = new GpsDiagnosticsModel();
			GpsVersion     = new GpsVersionModel();
			NavVersion     = new NavigationVersion();

			m_navigationCommService = navigationCommService;
			m_navigationCommService.Register( GpsDiagnostics );

			eventAggregator.GetEvent<NavigationDataUpdatedEvent>().Subscribe( OnNavigationDataUpdated, ThreadOption.UIThread );
			eventAggregator.GetEvent<ConnectionStateChangeEvent>().Subscribe( OnConnectionStateChanged, ThreadOption.UIThread );
			ResetUptimeCounterResetCountCommand = new DelegateCommand( OnResetUptimeCounterResetCount );
            
		}


		private void OnResetUptimeCounterResetCount()
		{
			GpsDiagnostics.ResetUptimeCounterResetCount();
		}


		/// <summary>
		/// 	Retrieve version information about GPS and Nav-board
		/// </summary>
		/// <param name="isConnected"></param>
		private void OnConnectionStateChanged( bool isConnected )
		{
			if( isConnected )
			{
				// Get fills the existing instance, whose reference does not change, so the
				// property name is raised explicitly to make bindings read it again.
				m_navigationCommService.Get( NavVersion );
				RaisePropertyChanged( "NavVersion" );
				m_navigationCommService.Get( GpsVersion );
				RaisePropertyChanged( "GpsVersion" );
				// Logged after the Get, so it shows the values just fetched.
				LOGGER.Info( "GPS SwVersion='" + GpsVersion.SwVersion + "', HwVersion='" + GpsVersion.HwVersion + "', ExtVersion={\n" + GpsVersion.ExtVersion + "}" );
			}
		}


		private void OnNavigationDataUpdated( IEnumerable<INavigationField> diagnosticsList )
		{
			// The field list is ignored; the view only needs to read the diagnostics model again.
			RaisePropertyChanged( "GpsDiagnostics" );
		}
		
	}
}
