/*
 * Checks replies from the device during a firmware update against a firmware file. LoadFromContext
 * must run before either check, because it resets the status text and creates the FwFileService
 * they read. IsStarted validates the start reply. IsPageProcessed validates each page reply and
 * advances the file's page index. Both checks record the reason for a failure in ErrorMessage and
 * clear it on success.
 */
using FirmwareFiles.Models;
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Models.Enums;
using FirmwareFiles.Services;
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels.StatusAndInfo;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class FlasherService(IDeviceContext context) : IFlasherService
{
    private readonly IDeviceContext _context = context;
    
    public string? Status { get; set; } = "";
    public string? ErrorMessage { get; private set; } = "";
    public bool IsUpdateStarted { get; set; } = false;

    public bool IsBootloaderExist => FlasherRemoteInfo.BootloaderInfo.IsExist;

    /// <summary>
    /// Required, so it must be set in the object initializer when the service is created.
    /// </summary>
    public required FlasherRemoteInfoViewModel FlasherRemoteInfo { get; set; }
    
    public FwFileService FwFileService { get; private set; }

    public void LoadFromContext()
    {
        Status = "Ожидание";
        ErrorMessage = string.Empty;
        FlasherRemoteInfo = _context.FlasherRemoteInfo.ToViewModel();
        FwFileService = new FwFileService();
    }

    public bool IsStarted(ushort[] data)
    {
        // Layout: data[0] is the error code, data[1] the page number and data[2] the page count.
        // Fewer than three words is treated as a malformed reply.
        if (data.Length < 3)
        {
            ErrorMessage = "Получен неверный старт-ответ";
            return false;
        }
        if (data[0] != 0) // Код ошибки
        {
            // An unmatched code yields a default pair whose Value is null, so the generic message
            // is used instead.
            ErrorMessage = FwFileConstants.ErrorCodePairs.FirstOrDefault(x => (int)x.Key == data[0]).Value ?? "Неизвестная ошибка";
            return false;
        }

        // The device's page count must equal the firmware header's NumberOfPages.
        if (data[2] != FwFileService.FwFile.FirmwareInfoHeader.NumberOfPages)
        {
            ErrorMessage = "Несовпадение количества страниц";
            return false;
        }

        ErrorMessage = string.Empty;
        return true;
    }

    public bool IsPageProcessed(ushort[] data)
    {
        if (data.Length < 3)
        {
            ErrorMessage = "Получен неверный ответ";
            return false;
        }
        
        // PageRemainderWriteError is not treated as a failure here, so such a page still counts as
        // processed.
        if (data[0] != 0 && data[0] != (int)FlasherErrorCode.PageRemainderWriteError) // Код ошибки
        {
            ErrorMessage = FwFileConstants.ErrorCodePairs.FirstOrDefault(x => (int)x.Key == data[0]).Value ?? "Неизвестная ошибка";
            return false;
        }
        
        var pageNum = data[1];

        // Pages must arrive in order. For example, with CurrentPageIndex 4 only page number 5 is
        // accepted.
        if (pageNum != FwFileService.CurrentPageIndex + 1)
        {
            ErrorMessage = "Получен неверный номер страницы";
            return false;
        }
        
        FwFileService.Inc();
        ErrorMessage = string.Empty;
        return true;
    }
}
