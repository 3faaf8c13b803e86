namespace DAL.Models.StatusAndInfo;

/// <summary>
/// Voltages of the zones, mV
/// </summary>
public class VoltageModel
{
    public ushort[] Zone { get; }

    public VoltageModel(int numOfZones)
    {
        Zone = new ushort[numOfZones];
    }

    /// <summary>[zone 1 mV, zone 2 mV, ...]</summary>
    public void FromUshortArray(ushort[] data)
    {
        Array.Copy(data, Zone, Math.Min(data.Length, Zone.Length));
    }
}
