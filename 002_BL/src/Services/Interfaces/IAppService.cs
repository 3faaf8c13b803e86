/*
 * Application-level connection control: the chosen connection type, the serial, Ethernet and
 * Bluetooth drivers behind it, offline and update flags, and a shared SemaphoreSlim. Opening and
 * connecting return a bool, while Disconnect is asynchronous.
 */
using Remote.Drivers.Enums;

namespace BL.Services.Interfaces;

public interface IAppService
{
    bool IsUpdateStarted { get; set; }
    bool IsUpdatesUsed { get; }
    bool IsDeviceBootloader { get; }
    bool IsDeviceConnected { get; }
    bool IsOfflineMode { get; set; }
    ConnectionType SelectedConnection { get; set; }

    IComPortService ComPortService { get; set; }
    IEthernetDriverService EthernetDriverService { get; set; }
    IBluetoothSerialPortDriver BluetoothSerialPortDriver { get; set; }

    Action RefreshRequest { get; set; }
    SemaphoreSlim Semaphore { get; }

    bool IsDriverOpened();
    bool OpenDriver();
    bool Connect();
    Task<bool> Disconnect();

    string GetSerialNumber();
    string GetMacAddress();
}
