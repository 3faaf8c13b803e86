/*
 * Holds the Ethernet ARP status: it names each end point from the device configuration when built,
 * then FromUshortArray decodes a three-word header and eight words per end point in index order.
 */
using DAL.Models.Configuration;

namespace DAL.Models.StatusAndInfo;

public class ArpTableModel
{
    /// <summary>
    /// One flags word plus two words of subnet mask.
    /// </summary>
    public const int HeaderLength = 3;

    /// <summary>
    /// End points and their names
    /// </summary>
    public (ArpTableEndpointModel, string)[] EndPoints { get; }
    public byte[] SubnetMask { get; } = new byte[4];
    public bool IsPcnEthUsed { get; set; }
    public bool IsStaticIp { get; set; }
    public bool IsCableConnected { get; set; }
    public bool IsEthError { get; set; }
    public bool IsGatewayNack { get; set; }
    public bool IsIpError { get; set; }

    public ArpTableModel(DeviceConfigurationModel config)
    {
        EndPoints = new (ArpTableEndpointModel, string)[config.NumOfEndpoints];
        for (int i = 0; i < EndPoints.Length; i++)
        {
            EndPoints[i] = (new ArpTableEndpointModel(),
                GetEpName(i, config.NumOfGsmModules * config.NumOfSimPerModule, config.NumOfChannelsPerSim, config.NumOfEthChannels));
        }
    }

    /// <summary>
    /// Name of an end point: the Ethernet channels first, then the channels of each SIM card
    /// </summary>
    public static string GetEpName(int index, int numOfSimCards, int numOfChannelsPerSim, int numOfEthChannels)
    {
        // With defaults (2 Ethernet, 2 SIMs, 2 channels each), index 1 gives "Ethernet 2", index 2
        // "SIM 1, канал 1", index 5 "SIM 2, канал 2", and index 6 or a negative index the unknown
        // label.
        if (index < 0)
        {
            return "Неизвестно";
        }

        if (index < numOfEthChannels)
        {
            return $"Ethernet {index + 1}";
        }

        index -= numOfEthChannels;
        // If channels per SIM is zero this range is empty, so the division below is never reached
        // with a zero divisor.
        if (index < numOfSimCards * numOfChannelsPerSim)
        {
            return $"SIM {(index / numOfChannelsPerSim) + 1}, канал {(index % numOfChannelsPerSim) + 1}";
        }

        return "Неизвестно";
    }

    /// <summary>[flags (0 IsPcnEthUsed, 1 IsStaticIp, 2 IsCableConnected, 3 IsEthError, 4 IsGatewayNack, 5 IsIpError), SubnetMask 2 words, end points 8 words each]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < HeaderLength)
        {
            return;
        }

        IsPcnEthUsed = StatusWords.Bit(data[0], 0);
        IsStaticIp = StatusWords.Bit(data[0], 1);
        IsCableConnected = StatusWords.Bit(data[0], 2);
        IsEthError = StatusWords.Bit(data[0], 3);
        IsGatewayNack = StatusWords.Bit(data[0], 4);
        IsIpError = StatusWords.Bit(data[0], 5);
        StatusWords.Bytes(data, 1, SubnetMask.Length).CopyTo(SubnetMask, 0);

        for (int i = 0; i < EndPoints.Length; i++)
        {
            var offset = HeaderLength + (i * ArpTableEndpointModel.Length);
            // Stops at the first end point whose eight words are not all present; it and later
            // ones keep their old values.
            if (offset + ArpTableEndpointModel.Length > data.Length)
            {
                break;
            }

            EndPoints[i].Item1.FromUshortArray(data[offset..]);
        }
    }
}
