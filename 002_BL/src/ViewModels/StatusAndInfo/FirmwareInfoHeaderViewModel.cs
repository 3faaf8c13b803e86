/*
 * Firmware header for display: whether it exists, and its version, name and build date as texts.
 */
namespace BL.ViewModels.StatusAndInfo;

public class FirmwareInfoHeaderViewModel
{
    public bool IsExist { get; set; }
    public string Version { get; set; } = string.Empty;
    public string FirmwareName { get; set; } = string.Empty;
    public string BuildDate { get; set; } = string.Empty;
}
