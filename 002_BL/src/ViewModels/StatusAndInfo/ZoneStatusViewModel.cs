/*
 * Carries one zone's live status to the page: a status pair, five flag pairs for guard, alarm,
 * entry trigger, area forcing and pending PCN take-on, and entry time, exit time and voltage as
 * already formatted strings.
 */
namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// Status of a zone: (text, style) pairs for the page
/// </summary>
public class ZoneStatusViewModel
{
    public int Id { get; set; }
    public string Name { get; set; } = string.Empty;
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsOnGuard { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsInAlarm { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsEnterTriggered { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsForcedByArea { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsTakeOnPcnPending { get; set; } = (string.Empty, string.Empty);
    public string EnterTimeMs { get; set; } = string.Empty;
    public string ExitTimeMs { get; set; } = string.Empty;
    public string Voltage { get; set; } = string.Empty;
}
