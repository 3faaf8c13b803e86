/*
 * Holds fixed values shared by the firmware file code: the page size, a page count limit, the file
 * extension, a marker number and the table of Russian texts shown for flasher error codes.
 */
using FirmwareFiles.Models.Enums;
namespace FirmwareFiles.Models.Constants;

public static class FwFileConstants
{
    public static int FileMark { get; } = 0x5051E756;
    public static int MaxNumOfPages { get; } = 1000;
    /// <summary>
    /// Page payload size of 2048 bytes; GetDataToHost puts each page behind a 6-byte prefix, making
    /// 2054 bytes in all.
    /// </summary>
    public static int PageSize { get; } = 2 * 1024;
    public static string Extension { get; } = ".akfw";
    public static Dictionary<FlasherErrorCode, string> ErrorCodePairs { get; } = new Dictionary<FlasherErrorCode, string>()
    {
        { FlasherErrorCode.Ok, "Нет ошибок" },
        { FlasherErrorCode.NotStarted, "Не запущено" },
        { FlasherErrorCode.AlreadyFinished, "Уже завершено" },
        { FlasherErrorCode.WrongDataPortionSize, "Неверный размер порции данных" },
        { FlasherErrorCode.ServiceNotInited, "Не инициализирован сервис" },
        { FlasherErrorCode.FlashError, "Ошибка записи" },
        { FlasherErrorCode.UpdateFinished, "Обновление завершено" },
        { FlasherErrorCode.BeginWrongSize, "Неверный размер команды \"старт\"" },
        { FlasherErrorCode.OriginalCrcMismath, "Ошибка шифрования" },
        { FlasherErrorCode.EncryptedCrcMismatch, "Данные повреждены" },
        { FlasherErrorCode.CurrentPageIndexMismatch, "Обнаружена десинхронизация" },
    };
}
