/*
 * State of one SIM for display: use flags, error and status pairs, and the authentication type as
 * text.
 */
namespace BL.ViewModels.StatusAndInfo.Gsm;

public class GsmSimInfoViewModel
{
    public int Id { get; set; }
    public bool IsUsed { get; set; }
    public bool IsForPcn { get; set; }
    public bool IsSocketsUsed { get; set; }
    /// <summary>
    /// Error flags and status are pairs of strings, not booleans.
    /// </summary>
    public (string, string) IsCommunicationError { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsModuleInitError { get; set; } = (string.Empty, string.Empty);
    public (string, string) Status { get; set; } = (string.Empty, string.Empty);
    public string AuthType { get; set; } = string.Empty;
}
