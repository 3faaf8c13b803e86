/*
 * Outcome of parsing a firmware file; zero is Success, and the other values name the failure.
 */
namespace FirmwareFiles.Models.Enums;

public enum FwParseResult
{
    Success = 0,
    WrongFile,
    FileCorrupted,
    WrongCrc,
    WrongPageCrc,
}
