using System.Diagnostics;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Interfaces;
using Remote.Responses;
using Remote.Responses.Enums;

namespace Remote.Drivers;

/// <summary>
/// What every driver shares: Start/Stop under one lock and the packet exchange.
/// A derived driver supplies only open/close/send/receive.
/// </summary>
public abstract class RemoteDriverBase : IRemoteDriver
{
    private readonly object _lock = new();
    private bool _isOpen;

    protected readonly IPacketParser _parser;

    public Action ErrorHandler { get; set; } = () => { };

    public string ErrorMessage { get; private set; } = string.Empty;

    /// <summary>
    /// How long Exchange waits for a whole answer, ms
    /// </summary>
    public int Timeout { get; set; } = 1000;

    protected RemoteDriverBase(IPacketParser parser)
    {
        _parser = parser;
    }

    public bool Start(string startInfo, out string message)
    {
        lock (_lock)
        {
            if (_isOpen)
            {
                CloseQuietly();
            }

            if (!Open(startInfo ?? string.Empty, out message))
            {
                CloseQuietly();
                return false;
            }

            _isOpen = true;
            ErrorMessage = string.Empty;
            message = string.Empty;
            return true;
        }
    }

    public void Stop()
    {
        lock (_lock)
        {
            CloseQuietly();
        }
    }

    public Response Exchange(byte[] packet)
    {
        Response response;
        lock (_lock)
        {
            response = ExchangeLocked(packet);
        }

        // outside the lock: the handler may stop the driver, even from another thread
        if (response.Result is RequestResult.SendFailure or RequestResult.ReceiveFailure)
        {
            ErrorHandler?.Invoke();
        }

        return response;
    }

    /// <summary>
    /// Opens the connection; on false, message says why (in Russian)
    /// </summary>
    protected abstract bool Open(string startInfo, out string message);

    /// <summary>
    /// Closes the connection and frees what Open took; called also after a failed Open
    /// </summary>
    protected abstract void Close();

    /// <summary>
    /// Drops input that arrived before the request
    /// </summary>
    protected abstract void DiscardInput();

    protected abstract void Send(byte[] packet);

    /// <summary>
    /// Waits up to timeoutMs for input
    /// </summary>
    /// <returns>The bytes that arrived, empty when none did</returns>
    protected abstract byte[] Receive(int timeoutMs);

    private Response ExchangeLocked(byte[] packet)
    {
        if (!_isOpen)
        {
            return Fail(RequestResult.SendFailure, "Соединение не открыто.");
        }

        try
        {
            DiscardInput();
            Send(packet);
        }
        catch (Exception ex)
        {
            return Fail(RequestResult.SendFailure, $"Ошибка отправки данных: {ex.Message}");
        }

        var queue = new Queue<byte>();
        var stopwatch = Stopwatch.StartNew();

        while (true)
        {
            var left = Timeout - (int)stopwatch.ElapsedMilliseconds;
            if (left <= 0)
            {
                return new Response { Result = RequestResult.NoResponseFound };
            }

            byte[] chunk;
            try
            {
                chunk = Receive(left);
            }
            catch (Exception ex)
            {
                return Fail(RequestResult.ReceiveFailure, $"Ошибка приёма данных: {ex.Message}");
            }

            if (chunk.Length == 0)
            {
                continue;
            }

            foreach (var b in chunk)
            {
                queue.Enqueue(b);
            }

            if (_parser.IsPacketExist(queue, out _))
            {
                return new Response { Result = RequestResult.Success, Data = queue };
            }
        }
    }

    private void CloseQuietly()
    {
        _isOpen = false;
        try
        {
            Close();
        }
        catch
        {
            // closing what is already broken
        }
    }

    private Response Fail(RequestResult result, string message)
    {
        ErrorMessage = message;
        return new Response { Result = result };
    }
}
