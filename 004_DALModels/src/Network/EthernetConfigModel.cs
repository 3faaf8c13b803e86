/*
 * Holds Ethernet settings and serializes them to a ushort word array and back. The settings are a
 * static-IP flag, a fixed set of UDP endpoints, local, gateway and mask addresses, and a remote
 * port. The word order is the flag word, each endpoint's words, the twelve address bytes packed
 * into six words, then the port. The endpoint count given to the constructor sizes UdpEndPoint and
 * the minimum length check.
 */
namespace DAL.Models.Network;

using DAL.Enums;
using DAL.Models.Interfaces;
using Features;

public class EthernetConfigModel : IConfiguration
{
    public ConfigType Type { get; } = ConfigType.Ethernet;

    public bool IsStaticIP { get; set; }

    public byte[] LocalhostIP { get; set; } = [192, 168, 0, 121];

    public byte[] GatewayIP { get; set; } = new byte[4];

    public byte[] SubnetMask { get; set; } = [255, 255, 255, 0];

    public UdpChannelEndpointModel[] UdpEndPoint { get; set; }

    public ushort RemotePort { get; set; } = 703;

    private int _numOfEndPoints;

    public EthernetConfigModel(int numOfEndPoints)
    {
        _numOfEndPoints = numOfEndPoints;
        UdpEndPoint = new UdpChannelEndpointModel[numOfEndPoints];
        for (int i = 0; i < numOfEndPoints; i++)
        {
            UdpEndPoint[i] = new UdpChannelEndpointModel();
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        // The minimum is one flag word, four words per endpoint and seven trailing words (six for
        // addresses, one for the port), so 16 words for two endpoints. Shorter input changes
        // nothing.
        if (array.Length < (1 + (4 * _numOfEndPoints) + 7))
        {
            return;
        }

        // Only bit 0 of the first word sets the flag.
        IsStaticIP = (array[0] & 0x01) == 1;
        array = [.. array.Skip(1)];

        for (int i = 0; i < _numOfEndPoints; i++)
        {
            // Each endpoint reports how many words it consumed, so the remainder starts at the
            // next field.
            var len = UdpEndPoint[i].FromUshortArray(array);
            array = [.. array.Skip(len)];
        }

        System.Buffer.BlockCopy(array, 0, LocalhostIP, 0, LocalhostIP.Length);
        System.Buffer.BlockCopy(array, LocalhostIP.Length, GatewayIP, 0, GatewayIP.Length);
        System.Buffer.BlockCopy(array, LocalhostIP.Length + GatewayIP.Length, SubnetMask, 0, SubnetMask.Length);
        // The port follows the 12 address bytes, at word index 12 / 2 = 6.
        RemotePort = array[(LocalhostIP.Length + GatewayIP.Length + SubnetMask.Length) / 2];
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        // The flag is written as 0 or 1, matching the bit-0 read.
        list.Add(Convert.ToUInt16(IsStaticIP));
        foreach (var model in UdpEndPoint)
        {
            list.AddRange(model.ToUshortArray());
        }

        _ = CustomCopy.CopyByteArrayToList(ref list, LocalhostIP);
        _ = CustomCopy.CopyByteArrayToList(ref list, GatewayIP);
        _ = CustomCopy.CopyByteArrayToList(ref list, SubnetMask);
        list.Add(RemotePort);
        return list.ToArray();
    }
}
