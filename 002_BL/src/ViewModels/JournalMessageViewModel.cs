/*
 * One journal entry as shown: id, code text, time, message text and the DAL message type.
 */
using DAL.Enums;

namespace BL.ViewModels;

public class JournalMessageViewModel
{
    public int Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public DateTime DateTime { get; set; }
    public string Message { get; set; } = string.Empty;
    public JournalMessageType MessageType { get; set; }
}
