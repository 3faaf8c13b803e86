namespace DAL.Models.StatusAndInfo.Pcn;

public class PcnInfoModel
{
    public const int HeaderLength = 11;

    /// <summary>
    /// Index of the end point in use (ArpTableModel.GetEpName)
    /// </summary>
    public ushort CurrentChannel { get; set; }
    public ushort NumOfConnectionLost { get; set; }
    public ushort NumOfTimeout { get; set; }
    public uint Sequence { get; set; }

    /// <summary>
    /// Time online, seconds
    /// </summary>
    public uint Online { get; set; }

    /// <summary>
    /// Time to the next test, seconds
    /// </summary>
    public uint TimeToTest { get; set; }
    public bool IsQueueNotEmpty { get; set; }
    public bool IsOnline { get; set; }
    public bool IsBusy { get; set; }
    public bool IsGsmReadyToUse { get; set; }
    public bool IsRepeatRequest { get; set; }
    public bool IsEthHwReady { get; set; }
    public bool IsGsmHwReady { get; set; }
    public PcnChannelInfoModel[] Channels { get; }

    /// <summary>
    /// Channels in use, never more than Channels.Length
    /// </summary>
    public ushort NumOfChannels { get; set; }

    public PcnInfoModel(int numOfChannels)
    {
        Channels = new PcnChannelInfoModel[numOfChannels];
        for (int i = 0; i < Channels.Length; i++)
        {
            Channels[i] = new PcnChannelInfoModel();
        }
    }

    /// <summary>[flags (0 IsQueueNotEmpty, 1 IsOnline, 2 IsBusy, 3 IsGsmReadyToUse, 4 IsRepeatRequest, 5 IsEthHwReady, 6 IsGsmHwReady), CurrentChannel, connections lost, timeouts, Sequence lo, hi, Online lo, hi, TimeToTest lo, hi, NumOfChannels, channels 9 words each]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < HeaderLength)
        {
            return;
        }

        IsQueueNotEmpty = StatusWords.Bit(data[0], 0);
        IsOnline = StatusWords.Bit(data[0], 1);
        IsBusy = StatusWords.Bit(data[0], 2);
        IsGsmReadyToUse = StatusWords.Bit(data[0], 3);
        IsRepeatRequest = StatusWords.Bit(data[0], 4);
        IsEthHwReady = StatusWords.Bit(data[0], 5);
        IsGsmHwReady = StatusWords.Bit(data[0], 6);
        CurrentChannel = data[1];
        NumOfConnectionLost = data[2];
        NumOfTimeout = data[3];
        Sequence = StatusWords.UInt(data, 4);
        Online = StatusWords.UInt(data, 6);
        TimeToTest = StatusWords.UInt(data, 8);
        NumOfChannels = (ushort)Math.Min(data[10], Channels.Length);

        for (int i = 0; i < Channels.Length; i++)
        {
            var offset = HeaderLength + (i * PcnChannelInfoModel.Length);
            if (offset + PcnChannelInfoModel.Length > data.Length)
            {
                break;
            }

            Channels[i].FromUshortArray(data[offset..]);
        }
    }
}
