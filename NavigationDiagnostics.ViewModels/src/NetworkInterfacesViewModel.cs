/*
 * Keeps a checkable list of local network interface addresses in step with the machine and
 * publishes the checked ones for discovery. The list is filled at construction and reconciled
 * every 2000 ms by a dispatcher timer, which matches entries by their address text. New interfaces
 * appear checked, and existing entries keep the user's choice. The Discover command parses the
 * checked texts and publishes them in a DiscoverEvent.
 */
using NavigationDiagnostics.Infrastructure.Events;
using NavigationDiagnostics.Models;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using System.Windows.Threading;

namespace NavigationDiagnostics.ViewModels
{
	public class NetworkInterfacesViewModel
	{
		private readonly IEventAggregator   m_eventAggregator;
		private readonly DispatcherTimer    m_timer;

		public NetworkInterfacesViewModel( IEventAggregator eventAggregator )
		{
			m_eventAggregator       = eventAggregator;
			NetworkInterfacesList   = new ObservableCollection<CheckedListItem>();
			Discover                = new DelegateCommand( OnDiscover );

			UpdateInterfacesList();

			m_timer                = new DispatcherTimer
									 {
										Interval = TimeSpan.FromMilliseconds( 2000 )
									 };
			m_timer.Tick          += OnTimerTick;
			m_timer.Start();
		}

		private void UpdateInterfacesList()
		{
			var interfaceListToDelete = new List<CheckedListItem>();
			var availableInterfaces   = NetworkInterfacesLister.AvailableNetworkInterfaces as List<IPAddress>;

			// When the lister's result is not a List<IPAddress>, the as cast yields null and the
			// whole list is emptied.
			if (availableInterfaces == null)
			{
				NetworkInterfacesList.Clear();
				return;
			}

			// Find out which interfaces disappeared
			foreach( CheckedListItem networkInterface in NetworkInterfacesList )
			{
				if( availableInterfaces.Count( x => x.ToString() == networkInterface.Text ) == 0 )
				{
					interfaceListToDelete.Add( networkInterface );
				}
			}

			// Find out which interfaces were added
			foreach( var address in availableInterfaces )
			{
				if( NetworkInterfacesList.Count( x => x.Text == address.ToString() ) == 0 )
				{
					NetworkInterfacesList.Add( new CheckedListItem { Text = address.ToString(), IsChecked = true } );
				}
			}

			// Delete all interfaces that disappeared
			foreach( CheckedListItem ni in interfaceListToDelete )
			{
				NetworkInterfacesList.Remove( ni );
			}
		}


		private void OnTimerTick( object sender, EventArgs e )
		{
			UpdateInterfacesList();
		}


		public ObservableCollection<CheckedListItem> NetworkInterfacesList { get; set; }
		public ICommand Discover { get; private set; }



		// Discover button click callback
		private void OnDiscover()
		{
			// List selected interfaces
			List<IPAddress> localInterfaces = NetworkInterfacesList.Where( intf => intf.IsChecked ).Select( intf => IPAddress.Parse( intf.Text ) ).ToList();
			// Send discover message on each interface
			m_eventAggregator.GetEvent<DiscoverEvent>().Publish( localInterfaces );
		}

	}
}
