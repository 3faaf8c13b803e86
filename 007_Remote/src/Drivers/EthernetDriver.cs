/*
 * Talks to the device over UDP from a chosen local network adapter. Open parses the connection
 * text, checks the address and both ports, and finds the adapter's first IPv4 address. It then
 * binds a UdpClient to that address and keeps the destination endpoint. After that, each request
 * goes to that endpoint as one datagram, and each Receive returns one whole datagram.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Remote.Protocol.Interfaces;

namespace Remote.Drivers;

/// <summary>
/// UDP connection to the device through a chosen network adapter
/// </summary>
public class EthernetDriver : RemoteDriverBase
{
    // Windows: don't let an ICMP "port unreachable" break the next Receive
    private const int SIO_UDP_CONNRESET = -1744830452;

    /// <summary>
    /// Matches four bracketed fields; the first may contain any characters, brackets included,
    /// while the other three may not contain a closing bracket.
    /// </summary>
    private static readonly Regex StartInfoRegex = new(@"^\[(.*)\],\[([^\]]*)\],\[([^\]]*)\],\[([^\]]*)\]$");

    private UdpClient? _client;
    private IPEndPoint? _remote;

    public EthernetDriver(IPacketParser parser) : base(parser)
    {
    }

    /// <param name="startInfo">[adapter],[ip],[localPort],[destinationPort]</param>
    protected override bool Open(string startInfo, out string message)
    {
        var match = StartInfoRegex.Match(startInfo.Trim());
        if (!match.Success)
        {
            message = "Неверные параметры подключения: ожидается [адаптер],[IP-адрес],[локальный порт],[порт назначения].";
            return false;
        }

        var adapterName = match.Groups[1].Value;
        var ipText = match.Groups[2].Value.Trim();
        var localPortText = match.Groups[3].Value.Trim();
        var destinationPortText = match.Groups[4].Value.Trim();

        // Only IPv4 addresses pass.
        if (!IPAddress.TryParse(ipText, out var ip) || ip.AddressFamily != AddressFamily.InterNetwork)
        {
            message = $"Неверный IP-адрес: \"{ipText}\".";
            return false;
        }

        // MinPort is 0, so a local port of 0 is accepted and the system picks the port; the
        // destination port below must be 1 to 65535.
        if (!int.TryParse(localPortText, out var localPort) || localPort < IPEndPoint.MinPort || localPort > IPEndPoint.MaxPort)
        {
            message = $"Неверный локальный порт: \"{localPortText}\".";
            return false;
        }

        if (!int.TryParse(destinationPortText, out var destinationPort) || destinationPort < 1 || destinationPort > IPEndPoint.MaxPort)
        {
            message = $"Неверный порт назначения: \"{destinationPortText}\".";
            return false;
        }

        // Matches NetworkInterface.Name exactly; the first match is used.
        var adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(ni => ni.Name == adapterName);
        if (adapter is null)
        {
            message = $"Адаптер \"{adapterName}\" не найден.";
            return false;
        }

        var localIp = adapter.GetIPProperties().UnicastAddresses
            .Select(a => a.Address)
            .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
        if (localIp is null)
        {
            message = $"У адаптера \"{adapterName}\" нет адреса IPv4.";
            return false;
        }

        try
        {
            // A port already in use makes the constructor throw SocketException, which is reported
            // below.
            _client = new UdpClient(new IPEndPoint(localIp, localPort));
            if (OperatingSystem.IsWindows())
            {
                _client.Client.IOControl(SIO_UDP_CONNRESET, new byte[] { 0, 0, 0, 0 }, null);
            }
        }
        catch (SocketException ex)
        {
            message = $"Не удалось открыть порт {localPort} на адресе {localIp}: {ex.Message}";
            return false;
        }

        _remote = new IPEndPoint(ip, destinationPort);
        message = string.Empty;
        return true;
    }

    protected override void Close()
    {
        _client?.Dispose();
        _client = null;
        _remote = null;
    }

    protected override void DiscardInput()
    {
        var from = new IPEndPoint(IPAddress.Any, 0);
        // Reads and drops every datagram already waiting, so an old answer can't be taken as the
        // reply to the next request.
        while (_client!.Available > 0)
        {
            _client.Receive(ref from);
        }
    }

    protected override void Send(byte[] packet)
    {
        _client!.Send(packet, packet.Length, _remote);
    }

    protected override byte[] Receive(int timeoutMs)
    {
        // Poll waits up to timeoutMs and returns false on timeout, which gives an empty result;
        // the base class then keeps waiting until its own Timeout runs out.
        if (!_client!.Client.Poll(TimeSpan.FromMilliseconds(timeoutMs), SelectMode.SelectRead))
        {
            return [];
        }

        var from = new IPEndPoint(IPAddress.Any, 0);
        return _client.Receive(ref from);
    }
}
