/*
 * Holds the display values of the PCN link as a whole: counters and times as integers, the queue
 * flag as a bool, readiness states as string pairs, and one PcnChannelInfoViewModel per channel.
 */
namespace BL.ViewModels.StatusAndInfo.Pcn;

public class PcnInfoViewModel
{
    public string CurrentChannel { get; set; } = string.Empty;
    public int NumOfConnectionLost { get; set; }
    public int NumOfTimeout { get; set; }
    public bool IsQueueNotEmpty { get; set; }
    public int Sequence { get; set; }
    public int OnlineTime { get; set; }
    public int TimeToTest { get; set; }
    public (string, string) IsOnline { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsBusy { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsGsmReadyToUse { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsRepeatRequest { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsEthHwReady { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsGsmHwReady { get; set; } = (string.Empty, string.Empty);
    /// <summary>
    /// Starts as an empty array, so a page can loop over it before any channel is filled in.
    /// </summary>
    public PcnChannelInfoViewModel[] Channels { get; set; } = [];
}
