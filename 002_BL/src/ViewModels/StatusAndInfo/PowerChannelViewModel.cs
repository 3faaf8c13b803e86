/*
 * Carries one power channel to the page: id, name, a status pair, and the present voltage with its
 * over, normal, low and critical limits, all kept as strings so the view formats no numbers.
 */
namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// Power channel: voltages as texts with their units
/// </summary>
public class PowerChannelViewModel
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public string CurrentVoltage { get; set; } = string.Empty;
    public string OverVoltageLimit { get; set; } = string.Empty;
    public string NormalVoltageLimit { get; set; } = string.Empty;
    public string LowVoltageLimit { get; set; } = string.Empty;
    public string CriticalVoltageLimit { get; set; } = string.Empty;
}
