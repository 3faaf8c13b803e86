using BL.Services;
using DeviceSimulator;
using Example;
using Remote.Drivers.Enums;

namespace Tests;

/// <summary>
/// The stand-in panel on a free UDP port and the application's classes, as the example joins them, selected for Ethernet
/// </summary>
public sealed class AppOverUdp : IDisposable
{
    public Panel Panel { get; } = new();
    public PanelServer Server { get; }
    public AppService App { get; }
    public DeviceService Device { get; }
    public List<string> Errors { get; } = [];

    public AppOverUdp(string password = "123456", string adapter = "lo")
    {
        Server = new PanelServer(Panel);
        // Port 0 lets the system choose a free port, and StartUdp returns the one it chose.
        var port = Server.StartUdp(0);
        App = AppComposition.Create(out var device);
        Device = device;
        App.SelectedConnection = ConnectionType.Ethernet;
        var driver = App.EthernetDriverService;
        driver.SelectedAdapter = adapter;
        driver.UdpChannelEndpoint.Ip = [127, 0, 0, 1];
        driver.UdpChannelEndpoint.LocalPort = 0;
        driver.UdpChannelEndpoint.DestinationPort = port;
        driver.Password = password;
        // Errors are collected so that Connect can stop waiting as soon as one arrives.
        driver.GeneralErrorEvent = Errors.Add;
        driver.CriticalErrorEvent = Errors.Add;
    }

    /// <summary>
    /// Opens the driver and connects; true once the timer has established the connection
    /// </summary>
    public bool Connect()
    {
        // Wait also ends on the first error, so a failed connection returns early instead of after
        // 15 s. The last check then decides the result.
        return App.OpenDriver() && App.Connect() && Wait(() => App.IsDeviceConnected || Errors.Count != 0) && App.IsDeviceConnected;
    }

    public static bool Wait(Func<bool> condition, int milliseconds = 15000)
    {
        // This polls every 50 ms: the default 15000 ms gives up to 300 checks. The condition is
        // checked once more after the loop.
        for (int i = 0; i < milliseconds / 50 && !condition(); i++)
        {
            Thread.Sleep(50);
        }

        return condition();
    }

    /// <summary>
    /// Runs an operation as the application does: holding AppService.Semaphore
    /// </summary>
    public T Locked<T>(Func<T> operation)
    {
        App.Semaphore.Wait();
        try
        {
            return operation();
        }
        finally
        {
            App.Semaphore.Release();
        }
    }

    public void Dispose()
    {
        // This blocks until the disconnect has finished, so the server is stopped only after it.
        App.Disconnect().Wait();
        Server.Dispose();
    }
}
