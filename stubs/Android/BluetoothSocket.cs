// Stand-in for Android's API (Android.Bluetooth.BluetoothSocket), not the real one.
// Connects over TCP to 127.0.0.1 at the port in ANDROID_BT_STUB_PORT.

using System.Net.Sockets;

namespace Android.Bluetooth;

public class BluetoothSocket
{
    private readonly TcpClient _client = new();

    internal BluetoothSocket()
    {
    }

    public Stream? InputStream => _client.Connected ? _client.GetStream() : null;

    public Stream? OutputStream => _client.Connected ? _client.GetStream() : null;

    public void Connect()
    {
        var port = int.Parse(Environment.GetEnvironmentVariable("ANDROID_BT_STUB_PORT") ?? string.Empty);
        _client.Connect("127.0.0.1", port);
    }

    public void Close() => _client.Close();
}
