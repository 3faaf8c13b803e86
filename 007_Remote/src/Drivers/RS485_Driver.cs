/*
 * Opens a serial port at 115200 baud, 8N1, and carries RemoteDriverBase's exchanges over it; each
 * Receive returns whatever bytes the port has read within the time left.
 */
using System.IO.Ports;
using Remote.Protocol.Interfaces;

namespace Remote.Drivers;

/// <summary>
/// Serial (RS-485) connection to the device: 115200 baud, 8 data bits, no parity, one stop bit
/// </summary>
public class RS485_Driver : RemoteDriverBase
{
    private SerialPort? _port;
    private readonly byte[] _buffer = new byte[4096];

    public RS485_Driver(IPacketParser parser) : base(parser)
    {
    }

    /// <param name="startInfo">Port name: COM1 on Windows, /dev/ttyUSB0 on Linux</param>
    protected override bool Open(string startInfo, out string message)
    {
        var portName = startInfo.Trim();
        try
        {
            // Both timeouts start at the base Timeout as it is when Open runs, 1000 ms by default.
            _port = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = Timeout,
                WriteTimeout = Timeout,
            };
            _port.Open();
        }
        catch (Exception ex)
        {
            message = $"Не удалось открыть порт {portName}: {ex.Message}";
            return false;
        }

        message = string.Empty;
        return true;
    }

    protected override void Close()
    {
        _port?.Dispose();
        _port = null;
    }

    protected override void DiscardInput()
    {
        _port!.DiscardInBuffer();
    }

    protected override void Send(byte[] packet)
    {
        _port!.Write(packet, 0, packet.Length);
    }

    protected override byte[] Receive(int timeoutMs)
    {
        // Set on every call because the time left shrinks while the base class keeps waiting.
        _port!.ReadTimeout = timeoutMs;
        try
        {
            var count = _port.Read(_buffer, 0, _buffer.Length);
            // Read returns once some bytes are there, up to 4096; the range copies them out of the
            // shared buffer before the next read reuses it.
            return _buffer[..count];
        }
        catch (TimeoutException)
        {
            return [];
        }
    }
}
