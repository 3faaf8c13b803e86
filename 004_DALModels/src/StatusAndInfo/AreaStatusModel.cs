/*
 * Decodes one area's live status from its two words; DeviceInfoModel.InitAreasStatus passes each
 * area its slice in turn. Fewer than two words leave every value as it was.
 */
using DAL.Enums;

namespace DAL.Models.StatusAndInfo;

public class AreaStatusModel
{
    public const int Length = 2;

    public ElementStatus CurrentStatus { get; set; }
    public bool IsOnGuard { get; set; }
    public bool IsInAlarm { get; set; }
    public bool IsUsed { get; set; }
    public bool IsTakeOnPcnPending { get; set; }

    /// <summary>[status, flags (0 IsOnGuard, 1 IsInAlarm, 2 IsUsed, 3 IsTakeOnPcnPending)]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < Length)
        {
            return;
        }

        CurrentStatus = (ElementStatus)data[0];
        IsOnGuard = StatusWords.Bit(data[1], 0);
        IsInAlarm = StatusWords.Bit(data[1], 1);
        IsUsed = StatusWords.Bit(data[1], 2);
        IsTakeOnPcnPending = StatusWords.Bit(data[1], 3);
    }
}
