/*
 * Opens and closes an RS-485 driver on a serial port chosen by name, and reports failures through
 * error callbacks. Start accepts only names containing "COM" and marks the connection open when
 * the driver starts. Stop takes the injected semaphore before stopping the driver, so it waits for
 * any holder of that semaphore. A driver error raises the close-request callback first, then the
 * critical-error callback.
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

public class ComPortService : IComPortService
{
	private string _selectedCom = string.Empty;

	public bool IsConnectionOpen { get; set; }
	public string Password { get; set; } = string.Empty;
	public Action<string> CriticalErrorEvent { get; set; }
	public Action<string> GeneralErrorEvent { get; set; }
	public SemaphoreSlim Semaphore { get; }
	public Action CloseConnectionRequest { get; set; }
	public IRemoteService RemoteService { get; }
	public IRemoteDriver RemoteDriver { get; }

	public string SelectedCom
	{
		get => _selectedCom;
		set => _selectedCom = value;
	}

	public ComPortService(IPacketParser parser, IRemoteService service, SemaphoreSlim semaphore)
	{
		RemoteService = service;
		// The driver reports its errors through ErrorHandler, which routes them to
		// DriverErrorOccured.
		RemoteDriver = new RS485_Driver(parser)
		{
			ErrorHandler = DriverErrorOccured
		};
		Semaphore = semaphore;
	}

	public bool Start()
	{
		// The null check comes first because Contains would throw on null; the default empty
		// string fails the next check.
		if (SelectedCom is null)
		{
			GeneralErrorEvent?.Invoke("Не выбран порт.");
			return false;
		}
		else if (!SelectedCom.Contains("COM"))
		{
			GeneralErrorEvent?.Invoke("Не выбран порт.");
			return false;
		}

		var result = RemoteDriver.Start(SelectedCom, out var message);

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
		// Returns false when nothing is open, even though the port is then already closed.
		if (!IsConnectionOpen) return false;

		// If the semaphore is not free within 20 seconds, the driver keeps running and the method
		// returns false.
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
		CloseConnectionRequest?.Invoke();
		CriticalErrorEvent?.Invoke("Ошибка драйвера COM-порта.");
	}
}
