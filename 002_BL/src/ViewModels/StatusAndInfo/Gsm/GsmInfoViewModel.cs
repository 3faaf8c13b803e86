/*
 * GSM state for display: use flags and one entry per module.
 */
namespace BL.ViewModels.StatusAndInfo.Gsm;

public class GsmInfoViewModel
{
    public bool IsUsed { get; set; }
    public bool IsPcnMode { get; set; }
    public GsmModuleInfoViewModel[] GsmModuleInfo { get; set; } = [];
}
