/*
 * Bootloader header for display: whether it exists, and its version, name and build date as texts.
 */
namespace BL.ViewModels.StatusAndInfo;

public class BootloaderViewModel
{
    public bool IsExist { get; set; }
    public string Version { get; set; } = string.Empty;
    public string BootloaderName { get; set; } = string.Empty;
    public string BuildDate { get; set; } = string.Empty;
}
