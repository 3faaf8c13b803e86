/*
 * Firmware flashing state: status and error text, bootloader and update flags, and the firmware
 * file service. IsStarted and IsPageProcessed each judge a ushort array.
 */
using BL.ViewModels.StatusAndInfo;
using FirmwareFiles.Services;

namespace BL.Services.Interfaces;

public interface IFlasherService
{
    string Status { get; set; }
    string ErrorMessage { get; }

    bool IsBootloaderExist { get; }
    bool IsUpdateStarted { get; set; }

    FlasherRemoteInfoViewModel FlasherRemoteInfo { get; set; }
    FwFileService FwFileService { get; }

    void LoadFromContext();

    bool IsStarted(ushort[] data);
    bool IsPageProcessed(ushort[] data);
}
