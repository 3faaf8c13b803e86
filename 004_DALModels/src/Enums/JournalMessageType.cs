/*
 * Kinds of journal message; the last three names are aliases of the first three values.
 */
namespace DAL.Enums;

public enum JournalMessageType
{
    Info,
    Status,
    Malfunction,
    Undefined,
    Information = Info,
    ChangeStatus = Status,
    Unknown = Undefined,
}
