/*
 * Unpacks a zone's six status words: a status code, a word of five flag bits and two 32-bit times,
 * each stored low word first and read through StatusWords.
 */
using DAL.Enums;

namespace DAL.Models.StatusAndInfo;

public class ZoneStatusModel
{
    public const int Length = 6;

    public ElementStatus CurrentStatus { get; set; }
    public bool IsOnGuard { get; set; }
    public bool IsInAlarm { get; set; }
    public bool IsEnterTriggered { get; set; }
    public bool IsForcedByArea { get; set; }
    public bool IsTakeOnPcnPending { get; set; }
    public uint EnterTimeMs { get; set; }
    public uint ExitTimeMs { get; set; }

    /// <summary>[status, flags (0 IsOnGuard, 1 IsInAlarm, 2 IsEnterTriggered, 3 IsForcedByArea, 4 IsTakeOnPcnPending), EnterTimeMs lo, hi, ExitTimeMs lo, hi]</summary>
    public void FromUshortArray(ushort[] data)
    {
        // A shorter array leaves all properties unchanged.
        if (data.Length < Length)
        {
            return;
        }

        CurrentStatus = (ElementStatus)data[0];
        // A flag word of 0x0005, for example, sets IsOnGuard and IsEnterTriggered and clears the
        // other three.
        IsOnGuard = StatusWords.Bit(data[1], 0);
        IsInAlarm = StatusWords.Bit(data[1], 1);
        IsEnterTriggered = StatusWords.Bit(data[1], 2);
        IsForcedByArea = StatusWords.Bit(data[1], 3);
        IsTakeOnPcnPending = StatusWords.Bit(data[1], 4);
        // Words 2 and 3 of 0x86A0 and 0x0001 give 0x186A0 = 100000 ms.
        EnterTimeMs = StatusWords.UInt(data, 2);
        ExitTimeMs = StatusWords.UInt(data, 4);
    }
}
