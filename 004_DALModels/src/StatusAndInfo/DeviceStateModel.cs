/*
 * Decodes the device-wide state block of seven words; a shorter block leaves every value as it
 * was. DeviceInfoModel creates one instance and keeps it for its lifetime.
 */
namespace DAL.Models.StatusAndInfo;

public class DeviceStateModel
{
    /// <summary>
    /// One flags word, four counters and two clock words.
    /// </summary>
    public const int Length = 7;

    public bool IsOnGuard { get; set; }
    public bool IsInAlarm { get; set; }
    public bool IsInSilentAlarm { get; set; }
    public bool IsInMalfunction { get; set; }
    public bool IsKeyfakeAlarm { get; set; }
    public ushort NumOfAlarms { get; set; }
    public ushort NumOfSilentAlarms { get; set; }
    public ushort NumOfMalfunctions { get; set; }
    public ushort NumOfZonesOnGuard { get; set; }

    /// <summary>
    /// Clock of the device, seconds (Features.DateTimeConverter)
    /// </summary>
    public uint DateTimeCounter { get; set; }

    /// <summary>[flags (0 IsOnGuard, 1 IsInAlarm, 2 IsInSilentAlarm, 3 IsInMalfunction, 4 IsKeyfakeAlarm), alarms, silent alarms, malfunctions, zones on guard, clock lo, hi]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < Length)
        {
            return;
        }

        IsOnGuard = StatusWords.Bit(data[0], 0);
        IsInAlarm = StatusWords.Bit(data[0], 1);
        IsInSilentAlarm = StatusWords.Bit(data[0], 2);
        IsInMalfunction = StatusWords.Bit(data[0], 3);
        IsKeyfakeAlarm = StatusWords.Bit(data[0], 4);
        NumOfAlarms = data[1];
        NumOfSilentAlarms = data[2];
        NumOfMalfunctions = data[3];
        NumOfZonesOnGuard = data[4];
        // The last two words combine into one 32-bit counter, so a clock past 65 535 seconds still
        // fits.
        DateTimeCounter = StatusWords.UInt(data, 5);
    }
}
