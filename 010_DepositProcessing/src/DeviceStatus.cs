/*
 * Holds one device's connection status for data binding, raising PropertyChanged only when a value
 * actually changes; setting State to Connected also empties the reason and resolution texts.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using VelroTo.Wpf;
using DepositProcessing.Annotations;

namespace DepositProcessing
{
	public class DeviceStatus : INotifyPropertyChanged
	{
		private readonly string _name;
		/// <summary>
		/// Readonly and returned as the same instance, so bound lists follow additions and removals
		/// without any property notification.
		/// </summary>
		private readonly ObservableCollection<string> _subDevices = new ObservableCollection<string>();
		private string _disconnectReason;
		private string _disconnectResolution;
		private ConnectionState _state;
		private string _selectedSubDevice;

		public DeviceStatus(string name)
		{
			_name = name;
		}

		public string Name
		{
			get { return _name; }
		}

		public ICommand Disconnect
		{
			get
			{
				// A new command is built on every read; DisconnectAction is looked up when it
				// runs, so an action assigned later still takes effect, and an unset action makes
				// it do nothing.
				return new RelayCommand(() =>
				{
					if (DisconnectAction != null)
					{
						DisconnectAction();
					}
				});
			}
		}

		public Action DisconnectAction { get; set; }

		public string DisconnectReason
		{
			get { return _disconnectReason; }
			set
			{
				if (value == _disconnectReason) return;
				_disconnectReason = value;
				OnPropertyChanged("DisconnectReason");
			}
		}

		public string DisconnectResolution
		{
			get { return _disconnectResolution; }
			set
			{
				if (value == _disconnectResolution) return;
				_disconnectResolution = value;
				OnPropertyChanged("DisconnectResolution");
			}
		}

		public ConnectionState State
		{
			get { return _state; }
			set
			{
				if (value == _state) return;
				_state = value;
				if (_state == ConnectionState.Connected)
				{
					// Cleared before "State" is raised, so listeners see empty texts by then; a
					// null reason still notifies, since "" differs from null.
					DisconnectReason = "";
					DisconnectResolution = "";
				}
				OnPropertyChanged("State");
			}
		}

		public ObservableCollection<string> SubDevices
		{
			get { return _subDevices; }
		}

		public string SelectedSubDevice
		{
			get { return _selectedSubDevice; }
			set
			{
				if (value == _selectedSubDevice) return;
				_selectedSubDevice = value;
				OnPropertyChanged("SelectedSubDevice");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first keeps an unsubscribe between the check and the call from
			// invoking null.
			var handler = PropertyChanged;
			if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
