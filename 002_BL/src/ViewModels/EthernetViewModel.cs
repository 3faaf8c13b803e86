/*
 * Ethernet settings as edited: DHCP flag, port, and nullable four-octet addresses.
 */
namespace BL.ViewModels;

public class EthernetViewModel
{
    public bool IsDhcpUsed { get; set; }
    public int RemoteAccessPort { get; set; }
    public int?[] LocalIp { get; set; } = new int?[4];
    public int?[] SubnetMask { get; set; } = new int?[4];
    public int?[] GatewayIp { get; set; } = new int?[4];
}
