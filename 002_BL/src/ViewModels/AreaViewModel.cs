/*
 * Area settings as edited: use flags and one flag per zone.
 */
namespace BL.ViewModels;

public class AreaViewModel
{
    public int Id { get; set; }
    public bool IsUsed { get; set; }
    public bool IsAckButtonUsed { get; set; }
    public bool[] IsZoneUsed { get; set; } = [];
}
