/*
 * Holds a zone's editable settings: its type as text and three times, each null when not set.
 */
namespace BL.ViewModels;

public class ZoneViewModel
{
    public int Id { get; set; }
    public string Type { get; set; } = string.Empty;
    public int? ReactionTime { get; set; }
    public int? TimeToEnter { get; set; }
    public int? TimeToExit { get; set; }
}
