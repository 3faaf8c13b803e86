using DAL.Enums;

namespace DAL.Models.StatusAndInfo.Pcn;

public class PcnChannelInfoModel
{
    public const int Length = 9;

    public bool IsSuspended { get; set; }

    /// <summary>
    /// Index of the end point (ArpTableModel.GetEpName)
    /// </summary>
    public ushort EpType { get; set; }
    public PcnChannelStatus Status { get; set; }
    public PcnChannelExpStatus ExpStatus { get; set; }
    public ushort NumOfRetries { get; set; }
    public uint NumOfTimeouts { get; set; }
    public uint NumOfPackets { get; set; }

    /// <summary>[flags (0 IsSuspended), EpType, status, exp status, retries, timeouts lo, hi, packets lo, hi]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < Length)
        {
            return;
        }

        IsSuspended = StatusWords.Bit(data[0], 0);
        EpType = data[1];
        Status = (PcnChannelStatus)data[2];
        ExpStatus = (PcnChannelExpStatus)data[3];
        NumOfRetries = data[4];
        NumOfTimeouts = StatusWords.UInt(data, 5);
        NumOfPackets = StatusWords.UInt(data, 7);
    }
}
