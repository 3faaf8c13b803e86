/*
 * Wraps an Android Bluetooth serial driver behind the common driver interface. Start opens the
 * selected device, and Stop closes it while holding the semaphore. Driver errors trigger
 * CloseConnectionRequest and then CriticalErrorEvent.
 */
using BL.Services.Interfaces;

using Remote.Drivers;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Interfaces;
using Remote.Services.Interfaces;

using System;
using System.Threading;
using System.Threading.Tasks;

namespace BL.Services;

public class BluetoothSerialPortDriverService : IBluetoothSerialPortDriver
{
	private string _selectedDevice = string.Empty;

	public bool IsConnectionOpen { get; set; }
	public string Password { get; set; } = string.Empty;
	public Action<string> CriticalErrorEvent { get; set; }
	public Action<string> GeneralErrorEvent { get; set; }
	public SemaphoreSlim Semaphore { get; }
	public Action CloseConnectionRequest { get; set; }
	public IRemoteService RemoteService { get; }
	public IRemoteDriver RemoteDriver { get; }

	public string SelectedDevice
	{
		get => _selectedDevice;
		set => _selectedDevice = value;
	}

	public BluetoothSerialPortDriverService(IPacketParser parser, IRemoteService service, SemaphoreSlim semaphore)
	{
		RemoteService = service;
		RemoteDriver = new AndroidBluetoothSerialDriver(parser)
		{
			ErrorHandler = DriverErrorOccured
		};
		Semaphore = semaphore;
	}

	public bool Start()
	{
		// An empty selection fails without calling the driver.
		if (string.IsNullOrEmpty(SelectedDevice))
		{
			GeneralErrorEvent?.Invoke("Не выбрано устройство.");
			return false;
		}

		// On failure, the driver's message is forwarded to GeneralErrorEvent.
		var result = RemoteDriver.Start(SelectedDevice, out var message);

		if (result)
		{
			IsConnectionOpen = true;
		}
		else
		{
			GeneralErrorEvent?.Invoke(message);
		}

		return result;
	}

	public async Task<bool> Stop()
	{
		// Returning false when already closed makes AppService.Disconnect skip its cleanup.
		if (!IsConnectionOpen) return false;

		// If the semaphore is not free within 20 s, the driver is not stopped and Stop returns
		// false.
		if (await Semaphore.WaitAsync(TimeSpan.FromSeconds(20)))
		{
			try
			{
				RemoteDriver.Stop();
				IsConnectionOpen = false;
			}
			finally
			{
				Semaphore.Release();
			}
		}

		return !IsConnectionOpen;
	}

	void DriverErrorOccured()
	{
		// The close request runs first so the connection is torn down before the error is shown.
		// An empty driver message is replaced by a fixed text.
		CloseConnectionRequest?.Invoke();
		CriticalErrorEvent?.Invoke(RemoteDriver.ErrorMessage == string.Empty ? "Ошибка драйвера Bluetooth." : RemoteDriver.ErrorMessage);
	}
}
