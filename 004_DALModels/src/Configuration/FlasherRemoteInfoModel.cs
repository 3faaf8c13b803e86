namespace DAL.Models.Configuration;

/// <summary>
/// Bootloader and firmware of the device
/// </summary>
public class FlasherRemoteInfoModel
{
    public BootloaderInfoModel BootloaderInfo { get; set; } = new();

    public FirmwareInfoHeaderModel FirmwareInfo { get; set; } = new();
}
