/*
 * Holds three boolean logging toggles, each true unless set otherwise.
 */
namespace AppLogger.Models;

public class LogSettingsModel
{
    public bool IsSaveInfo { get; set; } = true;
    public bool IsSaveWriteConfig { get; set; } = true;
    public bool IsSaveReadConfig { get; set; } = true;
}
