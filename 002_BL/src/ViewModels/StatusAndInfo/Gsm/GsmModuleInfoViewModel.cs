/*
 * State of one GSM module for display, with one entry per SIM.
 */
namespace BL.ViewModels.StatusAndInfo.Gsm;

public class GsmModuleInfoViewModel
{
    public int Id { get; set; }
    public int CurrentSimIndex { get; set; }
    public bool IsUsed { get; set; }
    public bool IsForPcn { get; set; }
    /// <summary>
    /// The raw signal value is kept beside its displayed percentage pair.
    /// </summary>
    public int SignalStrengthRaw { get; set; }
    public (string, string) SignalStrengthPercent { get; set; } = (string.Empty, string.Empty);
    public string Revision { get; set; } = string.Empty;
    public string LocalIp { get; set; } = string.Empty;
    /// <summary>
    /// Status is a pair of strings, as is the signal percentage.
    /// </summary>
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public GsmSimInfoViewModel[] Sim { get; set; } = [];
}
