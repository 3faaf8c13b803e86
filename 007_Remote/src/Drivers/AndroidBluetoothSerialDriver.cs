/*
 * Connects to a bonded Bluetooth device by its name over an RFCOMM serial socket and carries
 * RemoteDriverBase's exchanges over it. Open connects and starts a background thread that reads
 * the input stream and queues each chunk it gets. Receive takes chunks from that queue with a
 * timeout; once the thread has stopped and the queue is empty, it throws the reason the thread
 * stopped. Every Open makes a new queue that only its own thread fills, so a thread left from an
 * earlier connection can't add to the current one.
 */
using System.Collections.Concurrent;
using Android.Bluetooth;
using Java.Util;
using Remote.Protocol.Interfaces;

namespace Remote.Drivers;

/// <summary>
/// Bluetooth serial (SPP) connection to a bonded device, through Android's Bluetooth API
/// </summary>
public class AndroidBluetoothSerialDriver : RemoteDriverBase
{
    private const string SerialPortServiceUuid = "00001101-0000-1000-8000-00805F9B34FB";

    private BluetoothSocket? _socket;
    private Stream? _output;

    // Android's InputStream has no read timeout: a reader thread moves what arrives here
    private Incoming? _incoming;

    public AndroidBluetoothSerialDriver(IPacketParser parser) : base(parser)
    {
    }

    /// <param name="startInfo">Name of a bonded device</param>
    protected override bool Open(string startInfo, out string message)
    {
        var adapter = BluetoothAdapter.DefaultAdapter;
        if (adapter is null)
        {
            message = "Адаптер Bluetooth не найден.";
            return false;
        }

        // Only bonded devices are searched, the name must match exactly, and the first match is
        // used.
        var device = adapter.BondedDevices?.FirstOrDefault(d => d.Name == startInfo);
        if (device is null)
        {
            message = $"Сопряжённое устройство \"{startInfo}\" не найдено.";
            return false;
        }

        Stream? input;
        try
        {
            _socket = device.CreateRfcommSocketToServiceRecord(UUID.FromString(SerialPortServiceUuid));
            if (_socket is null)
            {
                message = $"Не удалось создать соединение с устройством \"{startInfo}\".";
                return false;
            }

            // Connect blocks until the link is made or fails; a failure is caught below and
            // reported in message.
            _socket.Connect();
            input = _socket.InputStream;
            _output = _socket.OutputStream;
        }
        catch (Exception ex)
        {
            message = $"Не удалось подключиться к устройству \"{startInfo}\": {ex.Message}";
            return false;
        }

        if (input is null || _output is null)
        {
            message = $"Не удалось подключиться к устройству \"{startInfo}\".";
            return false;
        }

        var incoming = new Incoming();
        _incoming = incoming;
        // The thread gets its queue as an argument rather than reading the field, which Close sets
        // to null.
        new Thread(() => ReadLoop(input, incoming)) { IsBackground = true, Name = "Bluetooth reader" }.Start();

        message = string.Empty;
        return true;
    }

    protected override void Close()
    {
        _socket?.Close();
        _socket = null;
        _output = null;
        _incoming = null;
    }

    protected override void DiscardInput()
    {
        // Drops chunks queued before the request; bytes the reader thread has not yet read are not
        // touched.
        while (_incoming!.Chunks.TryTake(out _))
        {
        }
    }

    protected override void Send(byte[] packet)
    {
        _output!.Write(packet, 0, packet.Length);
        _output.Flush();
    }

    protected override byte[] Receive(int timeoutMs)
    {
        var incoming = _incoming!;
        // Waits at most timeoutMs for one chunk; a chunk may hold part of a packet or more than
        // one, and the base class joins them.
        if (incoming.Chunks.TryTake(out var chunk, timeoutMs))
        {
            return chunk;
        }

        // Completed means the reader has stopped and the queue is empty, so nothing more will
        // arrive; throwing lets the base class report ReceiveFailure.
        if (incoming.Chunks.IsCompleted)
        {
            throw incoming.Error ?? new IOException("Соединение разорвано.");
        }

        return [];
    }

    private static void ReadLoop(Stream input, Incoming incoming)
    {
        var buffer = new byte[4096];
        try
        {
            while (true)
            {
                var count = input.Read(buffer, 0, buffer.Length);
                if (count <= 0)
                {
                    incoming.Error = new IOException("Устройство закрыло соединение.");
                    break;
                }

                // The range makes a copy, so the next read into buffer doesn't change chunks
                // already queued.
                incoming.Chunks.Add(buffer[..count]);
            }
        }
        catch (Exception ex)
        {
            incoming.Error = ex;
        }
        finally
        {
            // Runs on every way out of the loop, so a waiting TryTake returns and IsCompleted
            // turns true.
            incoming.Chunks.CompleteAdding();
        }
    }

    /// <summary>
    /// What one connection's reader thread has read, and why it stopped
    /// </summary>
    private sealed class Incoming
    {
        public BlockingCollection<byte[]> Chunks { get; } = new();
        public Exception? Error { get; set; }
    }
}
