/*
 * PCN settings as edited; the device number is nullable.
 */
namespace BL.ViewModels;

public class PcnConfigViewModel
{
    public bool IsUsed { get; set; }
    public string Password { get; set; } = string.Empty;
    public int? DeviceNumber { get; set; }
}
