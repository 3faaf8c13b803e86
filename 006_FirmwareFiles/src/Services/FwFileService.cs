/*
 * Loads a firmware file into a shared FwFileModel and then serves it one page at a time. ParseFile
 * must succeed before Begin, which rewinds the page cursor. Each GetDataToHost call builds a
 * packet for the current page, and Inc moves the cursor on until it reaches the header's page
 * count. Reset only clears the started flag and leaves the cursor where it is.
 */
using FirmwareFiles.Models;
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Models.Enums;

namespace FirmwareFiles.Services;

public class FwFileService
{
    public bool IsFileExist { get; private set; } = false;
    public bool IsUpdateStarted { get; private set; } = false;
    public string FileName { get; private set; } = string.Empty;
    /// <summary>
    /// True once the cursor equals the page count; with zero pages it is true straight away, so Inc
    /// never moves.
    /// </summary>
    public bool IsFinished => CurrentPageIndex == FwFile.DataHeader.NumOfPages;
    public FwFileModel FwFile { get; } = new();
    public int CurrentPageIndex { get; private set; } = 0;

    public bool ParseFile(byte[] file, string fileName, out string reportText)
    {
        // Cleared first so that a failed parse leaves the name empty rather than keeping the
        // previous file's name.
        FileName = string.Empty;
        var parseResult = FwFile.ParseFile(file);
        switch(parseResult)
        {
            case FwParseResult.Success:
                reportText = string.Empty;
                IsFileExist = true;
                FileName = fileName;
                return true;
            case FwParseResult.WrongFile:
                reportText = "Выбран неверный файл.";
                break;
            case FwParseResult.FileCorrupted:
                reportText = "Файл поврежден.";
                break;
            case FwParseResult.WrongCrc:
                reportText = "Ошибка контрольной суммы.";
                break;
            case FwParseResult.WrongPageCrc:
                reportText = "Ошибка page-crc.";
                break;
            default:
                reportText = "Неизвестная ошибка.";
                break;
        }
        IsFileExist = false;
        return false;
    }
    public void Reset()
    {
        IsUpdateStarted = false;
    }
    public void Begin()
    {
        CurrentPageIndex = 0;
        IsUpdateStarted = true;
    }
    public void Inc()
    {
        if (IsFinished)
            return;
        CurrentPageIndex++;
    }
    public byte[] GetDataToHost()
    {
        if (CurrentPageIndex >= FwFile.DataHeader.NumOfPages)
            return [];
        // The packet is 6 prefix bytes plus one page: the little-endian page index, the original
        // CRC and the encrypted CRC, then the page data. For page 3 it starts 03 00. Once past the
        // last page, the method returns an empty array instead.
        var result = new byte[FwFileConstants.PageSize + 6];
        result[0] = (byte)(CurrentPageIndex & 0xFF);
        result[1] = (byte)((CurrentPageIndex >> 8) & 0xFF);
        result[2] = (byte)(FwFile.DataHeader.OriginalCRC16[CurrentPageIndex] & 0xFF);
        result[3] = (byte)((FwFile.DataHeader.OriginalCRC16[CurrentPageIndex] >> 8) & 0xFF);
        result[4] = (byte)(FwFile.DataHeader.EncryptedCRC16[CurrentPageIndex] & 0xFF);
        result[5] = (byte)((FwFile.DataHeader.EncryptedCRC16[CurrentPageIndex] >> 8) & 0xFF);
        FwFile.Data[CurrentPageIndex].CopyTo(result, 6);
        return result;
    }
}
