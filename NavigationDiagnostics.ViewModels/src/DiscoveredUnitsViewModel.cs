/*
 * Runs unit discovery over each chosen local interface in turn and connects to the unit picked
 * from the results. OnDiscover starts a discovery per interface and waits on m_wait until
 * OnDiscoverDone stores the units in m_discoveredItems, records each unit's interface in the map
 * and signals back. OnConnect later reads that map to give the comm service the matching local
 * interface, publishes the connection, starts the service and closes the connect flyout.
 */
using Lantedor.Sharp.Hal.UdpCommLite;
using log4net;
using MahApps.Metro.Controls;
using NavigationDiagnostics.Infrastructure;
using NavigationDiagnostics.Infrastructure.Events;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace NavigationDiagnostics.ViewModels
{
	public class DiscoveredUnitsViewModel : BindableBase
	{
		/// <summary>
		/// Auto-reset, so each WaitOne in the discovery loop consumes one Set from the callback,
		/// and the next interface waits for its own result.
		/// </summary>
		private readonly AutoResetEvent m_wait = new AutoResetEvent( false );
		private List<IPAddress> m_discoveredItems;
		private readonly INavigationCommService m_navigationCommService;
		private readonly IEventAggregator       m_eventAggregator;

		private static readonly ILog LOGGER = LogManager.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );

		// List of remote addresses discovered, mapped to their respective interface

		private readonly Dictionary<IPAddress, IPAddress> m_mapDiscoveredUnit2LocalInterf = new Dictionary<IPAddress, IPAddress>();


		public DiscoveredUnitsViewModel( IEventAggregator eventAggregator, INavigationCommService navigationCommService )
		{
			DiscoveredUnits = new ObservableCollection<IPAddress>();
			eventAggregator.GetEvent<DiscoverEvent>().Subscribe( OnDiscover );
			ConnectCommand = new DelegateCommand( OnConnect );
			
			m_navigationCommService = navigationCommService;
			m_eventAggregator       = eventAggregator;
		}

		public ObservableCollection<IPAddress> DiscoveredUnits { get; set; }

     
		public ICommand ConnectCommand { get; set; }

		// Selected item 

		private string m_selectedItem;
		public string SelectedItem
		{
			get { return m_selectedItem; }
			set
			{
				m_selectedItem 	  = value;
				// Picking a unit fills the editable address that OnConnect parses.
				ConnectToAddress  = m_selectedItem;
				RaisePropertyChanged( "SelectedItem" );
			}
		}


		// Selected remote address

		private string m_connectToAddress;
		public string ConnectToAddress
		{
			get { return m_connectToAddress; }
			set
			{
				m_connectToAddress = value;
				RaisePropertyChanged( "ConnectToAddress" );
			}
		}


		/// <summary>
		/// Send a 'Discover' request to the navigation board over all (selected) interfaces
		/// </summary>
		/// <param name="interfacesList"> List of selected network interfaces</param>
		private void OnDiscover( IEnumerable<IPAddress> interfacesList )
		{
			// Clearing the map as well means units from an earlier discovery are not connected
			// through an old interface.
			DiscoveredUnits.Clear();
			m_mapDiscoveredUnit2LocalInterf.Clear();
			
			// Send discover over all interfaces in the list
			foreach( IPAddress interf in interfacesList )
			{
				var udp = new UdpCommLite{
						LocalEp             = new IPEndPoint( interf, 0 ),
						DiscoveryActiveTime = 100
					};
				udp.DiscoverDone += OnDiscoverDone;
				
				udp.BeginDiscover();
				// Blocks the calling thread until OnDiscoverDone sets the event; m_discoveredItems
				// is read only after that hand-off.
				m_wait.WaitOne();
				DiscoveredUnits.AddRange( m_discoveredItems );
			}
		}


		/// <summary>
		/// Called back when UDP discovery is completed on the interface
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="units"></param>
		private void OnDiscoverDone( object sender, IEnumerable<IPAddress> units )
		{
			// Append to map List of units discovered and their respective interface
			m_discoveredItems = (List<IPAddress>)units;
			IPAddress local   = m_discoveredItems[0];		// First address is the local interface
			m_discoveredItems.RemoveAt( 0 );
			foreach( IPAddress address in m_discoveredItems )
			{
				m_mapDiscoveredUnit2LocalInterf[address] = local;
			}
			m_wait.Set();
		}

 

		/// <summary>
		/// 	Called when connect command is called
		/// </summary>
		private void OnConnect()
		{
			IPAddress address;
			// Text that does not parse as an IP address just clears the field.
			if( IPAddress.TryParse( ConnectToAddress, out address ) )
			{
				// Lookup unit's local interface
				IPAddress localIf;
				try
				{
					// A typed address that discovery never returned is not in the map, so the
					// lookup throws and IPAddress.Any is used instead.
					localIf = m_mapDiscoveredUnit2LocalInterf[address];
				}
				catch( Exception )
				{
					localIf = IPAddress.Any;
					LOGGER.Warn( "Failed to find the local interface user to discover '" + address + "', using local interface '" + localIf + "'" );
				}

				// Both addresses are assigned before ConnectEvent is published and Start is
				// called.
				m_navigationCommService.LocalAddress   = localIf;
				m_navigationCommService.UnitIpAddress  = address;
				m_eventAggregator.GetEvent<ConnectEvent>().Publish( address );
				m_navigationCommService.Start();
				CloseFlyout( "connectFlyout" );
			}
			else
			{
				ConnectToAddress = string.Empty;
			}
		}


		/// <summary>
		/// 	Close the flyout
		/// </summary>
		/// <param name="name"></param>
		private void CloseFlyout( string name )
		{
			object flyout = System.Windows.Application.Current.MainWindow.FindName( name );
			// An unknown name yields null, which fails the type test, so nothing is closed.
			if( flyout is Flyout )
			{
				( ( Flyout )flyout ).IsOpen = false;
			}
		}

	}
}
