namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// Status of an area: (text, style) pairs for the page
/// </summary>
public class AreaStatusViewModel
{
    public int Id { get; set; }
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsOnGuard { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsInAlarm { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsUsed { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsTakeOnPcnPending { get; set; } = (string.Empty, string.Empty);
}
