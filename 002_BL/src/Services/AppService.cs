/*
 * Manages the device connection and polls the device while it is open. OpenDriver picks the COM
 * port, Ethernet or Bluetooth driver from SelectedConnection and starts it. Connect then hands
 * that driver's remote service and driver to the device service and starts a 500 ms polling timer.
 * Each poll runs under the shared semaphore and may end in Disconnect, which stops the driver and
 * ends the device session. All three drivers route their CloseConnectionRequest to Disconnect.
 */
using BL.Services.Interfaces;

using Remote.Drivers.Enums;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

namespace BL.Services;

public class AppService : IAppService
{
	/// <summary>
	/// AutoReset is on, but the callback stops the timer on entry and restarts it only while the
	/// connection is open, so polls never overlap.
	/// </summary>
	private readonly System.Timers.Timer _timer;

	private IDriverService _currentDriver;
	private readonly IDeviceService _deviceService;

	public bool IsUpdatesUsed => _deviceService.FlasherService.IsBootloaderExist;
	public bool IsDeviceBootloader => _deviceService.IsTypeBootloader;

	public ConnectionType SelectedConnection { get; set; }
	public bool IsDeviceConnected { get; private set; }
	public bool IsUpdateStarted { get; set; } = false;
	public bool IsOfflineMode { get; set; } = false;

	public IComPortService ComPortService { get; set; }
	public IEthernetDriverService EthernetDriverService { get; set; }
	public IBluetoothSerialPortDriver BluetoothSerialPortDriver { get; set; }
	public Action RefreshRequest { get; set; }
	public SemaphoreSlim Semaphore { get; }

	public AppService(IComPortService comPortService, IEthernetDriverService ethernetDriverService,
		IBluetoothSerialPortDriver bluetoothSerialPortDriver, IDeviceService deviceService,
		SemaphoreSlim semaphore)
	{
		SelectedConnection = ConnectionType.ComPort;

		ComPortService = comPortService;
		// A driver that needs to drop the link, such as the Bluetooth driver after an error,
		// invokes this callback to run the full Disconnect.
		ComPortService.CloseConnectionRequest = async () => await Disconnect();
		EthernetDriverService = ethernetDriverService;
		EthernetDriverService.CloseConnectionRequest = async () => await Disconnect();
		BluetoothSerialPortDriver = bluetoothSerialPortDriver;
		BluetoothSerialPortDriver.CloseConnectionRequest = async () => await Disconnect();

		Semaphore = semaphore;
		_deviceService = deviceService;

		// The COM port driver is the default, so IsDriverOpened and Disconnect have a driver to
		// use before OpenDriver is called.
		_currentDriver = ComPortService;

		_timer = new System.Timers.Timer(500);
		_timer.Elapsed += TimerCallBack;
		_timer.AutoReset = true;
	}

	public bool IsDriverOpened()
	{
		return _currentDriver.IsConnectionOpen;
	}

	/// <summary>
	/// An unknown connection type returns false and leaves the current driver unchanged. Otherwise
	/// the result is the chosen driver's Start.
	/// </summary>
	public bool OpenDriver()
	{
		switch (SelectedConnection)
		{
			case ConnectionType.ComPort:
				_currentDriver = ComPortService;
				break;
			case ConnectionType.Ethernet:
				_currentDriver = EthernetDriverService;
				break;
			case ConnectionType.Bluetooth:
				_currentDriver = BluetoothSerialPortDriver;
				break;
			default:
				return false;
		}

		return _currentDriver.Start();
	}

	public bool Connect()
	{
		// Connect depends on OpenDriver having opened the driver. The password is copied before
		// Begin so the device service has it when the session starts.
		if (!_currentDriver.IsConnectionOpen) return false;

		_deviceService.Password = _currentDriver.Password;
		_deviceService.Begin(_currentDriver.RemoteService, _currentDriver.RemoteDriver);
		_timer.Start();

		return true;
	}

	public async Task<bool> Disconnect()
	{
		IsUpdateStarted = false;

		// The device session is ended and the timer stopped only if Stop reports success.
		// RefreshRequest is invoked either way.
		var result = await _currentDriver.Stop();

		if (result)
		{
			_deviceService.IsCloseConnectionRequest = false;
			_deviceService.End();
			IsDeviceConnected = false;
			_timer.Stop();
		}

		RefreshRequest?.Invoke();
		return result;
	}

	public string GetSerialNumber()
	{
		// Returns an empty string when offline or before the poll has seen an established
		// connection.
		if (IsOfflineMode || !IsDeviceConnected)
		{
			return string.Empty;
		}
		return _deviceService.GetSerialNumber();
	}

	public string GetMacAddress()
	{
		if (IsOfflineMode || !IsDeviceConnected)
		{
			return string.Empty;
		}
		return _deviceService.GetMacAddress();
	}

	/// <summary>
	/// Waits up to 5 s for the semaphore. If the wait times out, it only reschedules the timer.
	/// </summary>
	async void TimerCallBack(object? source, ElapsedEventArgs e)
	{
		_timer.Stop();

		if (await Semaphore.WaitAsync(TimeSpan.FromSeconds(5)))
		{
			var errorMessage = string.Empty;
			var messages = new List<string>();

			try
			{
				// This return still runs the finally block, which releases the semaphore and acts
				// on any pending close request.
				if (!_currentDriver.IsConnectionOpen) return;

				try
				{
					_deviceService.Process(out messages);

					// IsDeviceConnected is updated only here, and RefreshRequest is raised only
					// when the value changes.
					if (IsDeviceConnected != _deviceService.IsConnectionEstablished)
					{
						IsDeviceConnected = _deviceService.IsConnectionEstablished;
						RefreshRequest?.Invoke();
					}
				}
				catch (Exception exception)
				{
					errorMessage = exception.Message;
				}
			}
			finally
			{
				// Released before Disconnect so the lock is not held while the driver is being
				// stopped.
				Semaphore.Release();

				if (!string.IsNullOrEmpty(errorMessage))
				{
					// An exception from Process disconnects first and then reports a critical
					// error. Otherwise, a close request from the device service also disconnects.
					await Disconnect();
					_currentDriver.CriticalErrorEvent?.Invoke(errorMessage);
				}
				else if (_deviceService.IsCloseConnectionRequest)
				{
					await Disconnect();
				}

				foreach (var message in messages)
				{
					_currentDriver.GeneralErrorEvent?.Invoke(message);
				}

				// After a successful Disconnect the connection is closed, so polling stops here.
				if (_currentDriver.IsConnectionOpen) _timer.Start();
			}
		}
		else
		{
			if (_currentDriver.IsConnectionOpen) _timer.Start();
		}
	}
}
