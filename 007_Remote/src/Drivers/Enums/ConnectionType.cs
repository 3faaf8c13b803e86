/*
 * Names the three kinds of connection: serial port, Ethernet, Bluetooth.
 */
namespace Remote.Drivers.Enums;

public enum ConnectionType
{
    ComPort,
    Ethernet,
    Bluetooth,
}
