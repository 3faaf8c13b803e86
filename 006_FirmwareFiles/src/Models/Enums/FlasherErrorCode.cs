/*
 * Result codes of a flashing step; values count up from Ok = 0, so reordering them changes their
 * numbers.
 */
namespace FirmwareFiles.Models.Enums;

public enum FlasherErrorCode
{
    Ok = 0,
    NotStarted,
    AlreadyFinished,
    WrongDataPortionSize,
    ServiceNotInited,
    FlashError,
    UpdateFinished,
    BeginWrongSize,
    OriginalCrcMismath,
    EncryptedCrcMismatch,
    CurrentPageIndexMismatch,
    PageRemainderWriteError,
}
