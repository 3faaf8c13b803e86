/*
 * Device state for display: flag pairs, alarm and malfunction counters, and the device's clock.
 */
namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// State of the device: (text, style) pairs for the page
/// </summary>
public class DeviceStateViewModel
{
    public (string, string) IsOnGuard { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsInAlarm { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsInSilentAlarm { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsInMalfunction { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsKeyfakeAlarm { get; set; } = (string.Empty, string.Empty);
    /// <summary>
    /// Counters are plain integers, unlike the flag pairs above.
    /// </summary>
    public int NumOfAlarms { get; set; }
    public int NumOfSilentAlarms { get; set; }
    public int NumOfMalfunctions { get; set; }
    public int NumOfZonesOnGuard { get; set; }
    public DateTime DeviceDateTime { get; set; }
}
