/*
 * ARP table state for display: named end points, subnet mask, and Ethernet status flags.
 */
namespace BL.ViewModels.StatusAndInfo;

public class ArpTableViewModel
{
    /// <summary>
    /// End points and their names
    /// </summary>
    public (ArpTableEndpointViewModel, string)[] EndPoints { get; set; } = [];
    public int[] SubnetMask { get; set; } = new int[4];
    /// <summary>
    /// These status flags are held as ready-made texts, not booleans.
    /// </summary>
    public string IsPcnEthUsed { get; set; } = string.Empty;
    public string IsStaticIp { get; set; } = string.Empty;
    public string IsCableConnected { get; set; } = string.Empty;
    public string IsEthError { get; set; } = string.Empty;
    public string IsGatewayNack { get; set; } = string.Empty;
    public string IsIpError { get; set; } = string.Empty;
}
