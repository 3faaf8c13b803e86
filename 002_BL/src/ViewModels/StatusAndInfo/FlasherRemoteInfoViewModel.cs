namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// Bootloader and firmware of the device
/// </summary>
public class FlasherRemoteInfoViewModel
{
    public BootloaderViewModel BootloaderInfo { get; set; } = new();
    public FirmwareInfoHeaderViewModel FirmwareInfo { get; set; } = new();
}
