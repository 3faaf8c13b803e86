/*
 * Device configuration shown as strings: structure and firmware versions, names, and the counts of
 * channels, zones, areas, relays, keys and end points.
 */
namespace BL.ViewModels.StatusAndInfo;

/// <summary>
/// Device configuration as texts for the page
/// </summary>
public class DeviceConfigurationViewModel
{
    public string StructureVersion { get; set; } = string.Empty;
    /// <summary>
    /// The three use flags are pairs of strings, unlike the plain text fields around them.
    /// </summary>
    public (string, string) IsPcnUsed { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsGsmUsed { get; set; } = (string.Empty, string.Empty);
    public (string, string) IsEthernetUsed { get; set; } = (string.Empty, string.Empty);
    public string Version { get; set; } = string.Empty;
    public string DeviceName { get; set; } = string.Empty;
    public string PcnName { get; set; } = string.Empty;
    public string NumOfEthChannels { get; set; } = string.Empty;
    public string NumOfGsmModules { get; set; } = string.Empty;
    public string NumOfSimPerModule { get; set; } = string.Empty;
    public string NumOfChannelsPerSim { get; set; } = string.Empty;
    /// <summary>
    /// Indexes of the tamper zone and the acknowledge button, shown as text.
    /// </summary>
    public string TamperZoneIndex { get; set; } = string.Empty;
    public string AckButtonIndex { get; set; } = string.Empty;
    public string NumOfZoneInputs { get; set; } = string.Empty;
    public string NumOfZones { get; set; } = string.Empty;
    public string NumOfAreas { get; set; } = string.Empty;
    public string NumOfRelays { get; set; } = string.Empty;
    public string NumOfUserKeys { get; set; } = string.Empty;
    public string NumOfPoliceKeys { get; set; } = string.Empty;
    public string NumOfMonterKeys { get; set; } = string.Empty;
    public string NumOfEndpoints { get; set; } = string.Empty;
}
