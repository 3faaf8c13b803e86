/*
 * Wraps an Ethernet driver in connection state, error callbacks and a caller-supplied semaphore.
 * Start checks the selected adapter, builds one bracketed start string from the adapter and UDP
 * endpoint settings, and hands it to the driver. Stop takes the shared semaphore before stopping
 * the driver. Driver failures go to an error handler that first requests a connection close and
 * then raises a critical error.
 */
using BL.Services.Interfaces;
using BL.ViewModels;
using Remote.Drivers;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Interfaces;
using Remote.Services.Interfaces;

namespace BL.Services;

public class EthernetDriverService : IEthernetDriverService, IDriverService
{
    public bool IsConnectionOpen { get; set; }
    public Action<string>? CriticalErrorEvent { get; set; }

    public Action<string>? GeneralErrorEvent { get; set; }
    public SemaphoreSlim Semaphore { get; }
    public Action? CloseConnectionRequest { get; set; }
    public IRemoteService RemoteService { get; }
    public IRemoteDriver RemoteDriver { get; }

    public string SelectedAdapter { get; set; } = string.Empty;
    public EndPointViewModel UdpChannelEndpoint { get; set; } = new();
    public string Password { get; set; } = string.Empty;

    public EthernetDriverService(IPacketParser parser, IRemoteService service, SemaphoreSlim semaphore)
    {
        RemoteService = service;
        // The driver's error handler is wired here, so any driver fault goes through
        // DriverErrorOccured.
        RemoteDriver = new EthernetDriver(parser)
        {
            ErrorHandler = DriverErrorOccured
        };
        Semaphore = semaphore;
    }

    public bool Start()
    {
        var ip = string.Join(".", UdpChannelEndpoint.Ip);
        // Four bracketed fields in a fixed order: adapter, IP with its parts joined by dots, local
        // port and destination port.
        var startInfoStr = $"[{SelectedAdapter}],[{ip}],[{UdpChannelEndpoint.LocalPort}],[{UdpChannelEndpoint.DestinationPort}]";

        // An empty adapter aborts Start before the driver is touched, and IsConnectionOpen is left
        // unchanged.
        if (SelectedAdapter == string.Empty)
        {
            GeneralErrorEvent?.Invoke("Не выбран адаптер.");
            return false;
        }
        
        var isSuccess = RemoteDriver.Start(startInfoStr, out var errorMsg);

        if (isSuccess)
        {
            IsConnectionOpen = true;
        }
        else
        {
            GeneralErrorEvent?.Invoke(errorMsg);
        }

        return isSuccess;
    }

    /// <summary>
    /// Returns false at once if nothing is open.
    /// </summary>
    public async Task<bool> Stop()
    {
        if (!IsConnectionOpen) return false;
        
        // Waits up to 20 s for the shared semaphore so the stop does not overlap other holders. On
        // timeout the driver is not stopped, and the method returns false.
        if (await Semaphore.WaitAsync(20000))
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
    
    private void DriverErrorOccured()
    {
        // The close request comes before the critical error is reported.
        CloseConnectionRequest?.Invoke();
        CriticalErrorEvent?.Invoke("Ошибка драйвера адаптера Ethernet.");
    }
}
