/*
 * One key as edited: its code text and one flag per area.
 */
namespace BL.ViewModels;

public class KeyViewModel
{
    public int Id { get; set; }
    public string Code { get; set; } = string.Empty;
    public bool[] IsArea { get; set; } = [];
}
