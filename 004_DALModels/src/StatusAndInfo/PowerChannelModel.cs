/*
 * Unpacks one power channel's six status words into properties: a status code, the present voltage
 * and four voltage limits. Channel is never read from the words, so FromUshortArray leaves it as
 * it was.
 */
using DAL.Enums;

namespace DAL.Models.StatusAndInfo;

public class PowerChannelModel
{
    public const int Length = 6;

    public PowerChannel Channel { get; set; }
    public PowerChannelStatus Status { get; set; }
    public ushort CurrentVoltage { get; set; }
    public ushort OverVoltageLimit { get; set; }
    public ushort NormalVoltageLimit { get; set; }
    public ushort LowVoltageLimit { get; set; }
    public ushort CriticalVoltageLimit { get; set; }

    /// <summary>[status, current, over, normal, low, critical limit] in mV; the channel is given by the position</summary>
    public void FromUshortArray(ushort[] data)
    {
        // Fewer than six words leave every property as it was; words after the sixth are ignored.
        if (data.Length < Length)
        {
            return;
        }

        Status = (PowerChannelStatus)data[0];
        CurrentVoltage = data[1];
        OverVoltageLimit = data[2];
        NormalVoltageLimit = data[3];
        LowVoltageLimit = data[4];
        CriticalVoltageLimit = data[5];
    }
}
