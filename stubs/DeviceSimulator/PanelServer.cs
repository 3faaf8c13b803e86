// Stand-in for the alarm panel (a device that can't run here): its connections on this machine only:
// UDP and TCP (the Bluetooth stand-in's serial link) on 127.0.0.1, and a serial port when one is named.
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;

namespace DeviceSimulator;

public sealed class PanelServer(Panel panel) : IDisposable
{
    private readonly CancellationTokenSource _cancel = new();
    private UdpClient? _udp;
    private TcpListener? _tcp;
    private SerialPort? _serial;

    public Panel Panel { get; } = panel;

    /// <summary>
    /// Listens on UDP 127.0.0.1:port (0: a free port); returns the port
    /// </summary>
    public int StartUdp(int port)
    {
        _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
        Run(() =>
        {
            var remote = new IPEndPoint(IPAddress.Any, 0);
            var datagram = _udp.Receive(ref remote);
            foreach (var answer in Panel.Receive(new Queue<byte>(datagram)))
            {
                _udp.Send(answer, answer.Length, remote);
            }
        });
        return ((IPEndPoint)_udp.Client.LocalEndPoint!).Port;
    }

    /// <summary>
    /// Listens on TCP 127.0.0.1:port (0: a free port); returns the port
    /// </summary>
    public int StartTcp(int port)
    {
        _tcp = new TcpListener(IPAddress.Loopback, port);
        _tcp.Start();
        Run(() =>
        {
            var client = _tcp.AcceptTcpClient();
            var stream = client.GetStream();
            var input = new Queue<byte>();
            Run(() => Serve(stream, input), client.Dispose);
        });
        return ((IPEndPoint)_tcp.LocalEndpoint).Port;
    }

    public void StartSerial(string portName)
    {
        _serial = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
        _serial.Open();
        var input = new Queue<byte>();
        Run(() => Serve(_serial.BaseStream, input), _serial.Dispose);
    }

    /// <summary>
    /// Repeats a blocking step on its own thread until the server stops or the connection fails
    /// </summary>
    private void Run(Action step, Action? end = null)
    {
        new Thread(() =>
        {
            try
            {
                while (!_cancel.IsCancellationRequested)
                {
                    step();
                }
            }
            catch (Exception) when (_cancel.IsCancellationRequested || end != null)
            {
            }
            finally
            {
                end?.Invoke();
            }
        }) { IsBackground = true }.Start();
    }

    private void Serve(Stream stream, Queue<byte> input)
    {
        var buffer = new byte[4096];
        var count = stream.Read(buffer);
        if (count == 0)
        {
            throw new EndOfStreamException();
        }

        foreach (var b in buffer[..count])
        {
            input.Enqueue(b);
        }

        foreach (var answer in Panel.Receive(input))
        {
            stream.Write(answer);
        }
    }

    public void Dispose()
    {
        _cancel.Cancel();
        _udp?.Dispose();
        _tcp?.Stop();
        _serial?.Dispose();
    }
}
