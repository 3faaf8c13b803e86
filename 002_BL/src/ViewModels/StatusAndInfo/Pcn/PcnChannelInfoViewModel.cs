/*
 * Holds the display values of one PCN channel: suspension, retry count, status and extended status
 * as string pairs, and the timeout and packet counts as plain integers.
 */
namespace BL.ViewModels.StatusAndInfo.Pcn;

public class PcnChannelInfoViewModel
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public (string, string) IsSuspended { get; set; } = (string.Empty, string.Empty);
    public (string, string) NumOfRetries { get; set; } = (string.Empty, string.Empty);
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public (string, string) ExpStatus { get; set; } = (string.Empty, string.Empty);
    public int NumOfTimeouts { get; set; }
    public int NumOfPackets { get; set; }
}
