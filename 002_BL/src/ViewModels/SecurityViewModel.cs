/*
 * Two key strings held as text.
 */
namespace BL.ViewModels;

public class SecurityViewModel
{
    public string MaskerKey { get; set; } = string.Empty;
    public string SecurityKey { get; set; } = string.Empty;
}
