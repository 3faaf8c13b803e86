/*
 * Builds the application's object graph: one PacketCrypto serves both the builder and the parser,
 * and the same parser and RemoteService go to all three drivers. The DeviceService is also handed
 * back through the out parameter.
 */
using BL.Services;
using DAL.Contexts;
using Remote.Protocol;
using Remote.Services;

namespace Example;

/// <summary>
/// Creates the real classes as the application does at its start
/// </summary>
public static class AppComposition
{
    public static AppService Create(out DeviceService deviceService)
    {
        // A single slot, and this same instance goes to all three drivers and to AppService.
        var semaphore = new SemaphoreSlim(1, 1);
        var crypto = new PacketCrypto();
        var builder = new PacketBuilder(crypto);
        var parser = new PacketParser(crypto, builder);
        var remoteService = new RemoteService(new ProtocolService(builder, parser));
        deviceService = new DeviceService(new DeviceContext());
        return new AppService(
            new ComPortService(parser, remoteService, semaphore),
            new EthernetDriverService(parser, remoteService, semaphore),
            new BluetoothSerialPortDriverService(parser, remoteService, semaphore),
            deviceService,
            semaphore);
    }
}
