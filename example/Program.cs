// Connects to a panel as the application does at its start, prints what it read, disconnects.
// Usage:
//   Example ethernet ADAPTER DEVICE_IP LOCAL_PORT DESTINATION_PORT PASSWORD
//   Example com PORT PASSWORD
//   Example bluetooth DEVICE_NAME PASSWORD
using BL.Services.Interfaces;
using Example;
using Remote.Drivers.Enums;

var app = AppComposition.Create(out var device);
IDriverService driver;
// The argument count must match the chosen transport exactly, or usage is printed and exit code 2
// is returned; the password is always the last argument.
switch (args.FirstOrDefault())
{
    case "ethernet" when args.Length == 6:
        app.SelectedConnection = ConnectionType.Ethernet;
        app.EthernetDriverService.SelectedAdapter = args[1];
        app.EthernetDriverService.UdpChannelEndpoint.Ip = [.. args[2].Split('.').Select(s => (int?)int.Parse(s))];
        app.EthernetDriverService.UdpChannelEndpoint.LocalPort = int.Parse(args[3]);
        app.EthernetDriverService.UdpChannelEndpoint.DestinationPort = int.Parse(args[4]);
        driver = app.EthernetDriverService;
        break;
    case "com" when args.Length == 3:
        app.SelectedConnection = ConnectionType.ComPort;
        app.ComPortService.SelectedCom = args[1];
        driver = app.ComPortService;
        break;
    case "bluetooth" when args.Length == 3:
        app.SelectedConnection = ConnectionType.Bluetooth;
        app.BluetoothSerialPortDriver.SelectedDevice = args[1];
        driver = app.BluetoothSerialPortDriver;
        break;
    default:
        Console.WriteLine("Использование: Example ethernet АДАПТЕР IP ЛОКАЛЬНЫЙ_ПОРТ ПОРТ_НАЗНАЧЕНИЯ ПАРОЛЬ | com ПОРТ ПАРОЛЬ | bluetooth УСТРОЙСТВО ПАРОЛЬ");
        return 2;
}

var errors = new List<string>();
driver.Password = args[^1];
// Errors are collected instead of printed, so they can be shown together if OpenDriver or Connect
// fails or the wait loop ends.
driver.GeneralErrorEvent = message => errors.Add(message);
driver.CriticalErrorEvent = message => errors.Add(message);
if (!app.OpenDriver() || !app.Connect())
{
    Console.WriteLine(string.Join(Environment.NewLine, errors));
    return 1;
}

// Polls up to 100 times at 100 ms, about 10 seconds, and stops early once the device is connected
// or any error has arrived.
for (int i = 0; i < 100 && !app.IsDeviceConnected && errors.Count == 0; i++)
{
    Thread.Sleep(100);
}

if (!app.IsDeviceConnected)
{
    Console.WriteLine(errors.Count != 0 ? string.Join(Environment.NewLine, errors) : "Устройство не отвечает.");
    await app.Disconnect();
    return 1;
}

// Takes the semaphore shared with the drivers before reading the serial number, MAC and zones, and
// releases it before Disconnect.
await app.Semaphore.WaitAsync();
Console.WriteLine($"Серийный номер: {app.GetSerialNumber()}");
Console.WriteLine($"MAC: {app.GetMacAddress()}");
foreach (var zone in device.ZoneService.Zones)
{
    Console.WriteLine($"Шлейф {zone.Id}: {zone.Type}, реакция {zone.ReactionTime} мс");
}

app.Semaphore.Release();
await app.Disconnect();
return 0;
