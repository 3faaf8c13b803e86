/*
 * Holds buzzer and indicator settings and packs them into four ushort words. The 32-bit buzzer
 * time comes first, split low word first, followed by a 32-bit flags value split the same way.
 */
using DAL.Enums;
using DAL.Models.Interfaces;
using System;
using System.Collections.Generic;

namespace DAL.Models.InternalLogic;

public class InternalLogicModel : IConfiguration
{
    public ConfigType Type { get; } = ConfigType.InternalLogic;

    /// <summary>
    /// Neither limit is applied by the setters or by FromUshortArray. The default work time is the
    /// minimum, 2.
    /// </summary>
    public static uint MaxBuzzerWorkTime { get; } = (60 * 1000); // 1 minute
    public static uint MinBuzzerWorkTime { get; } = 2;
    public uint BuzzerWorkTime { get; set; } = MinBuzzerWorkTime;
    public bool IsBuzzerAlwaysOn { get; set; } = true;
    public bool IsBuzzerTriggerBattery { get; set; } = false;
    public bool IsBuzzerTriggerBoardTamper { get; set; } = true;
    public bool IsBuzzerTriggerZoneTamper { get; set; } = true;
    public bool IsBuzzerTriggerTmLed { get; set; } = true;
    public bool IsPowerOnRecoveryMode { get; set; } = false;
    public bool IsTmLedControlMode { get; set; } = true;

    public void FromUshortArray(ushort[] data)
    {
        // Arrays shorter than four words leave every setting unchanged, and the fourth word is
        // never read.
        if (data.Length < 4)
        {
            return;
        }

        BuzzerWorkTime = (uint)data[0] | ((uint)data[1] << 16);
        IsBuzzerAlwaysOn = (data[2] & 0x0001) != 0;
        IsBuzzerTriggerBattery = (data[2] & 0x0002) != 0;
        IsBuzzerTriggerBoardTamper = (data[2] & 0x0004) != 0;
        IsBuzzerTriggerZoneTamper = (data[2] & 0x0008) != 0;
        IsBuzzerTriggerTmLed = (data[2] & 0x0010) != 0;
        IsPowerOnRecoveryMode = (data[2] & 0x0020) != 0;
        IsTmLedControlMode = (data[2] & 0x0040) != 0;
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        list.Add((ushort)BuzzerWorkTime);
        list.Add((ushort)(BuzzerWorkTime >> 16));
        // Bit 0 is IsBuzzerAlwaysOn, up to bit 6 for IsTmLedControlMode, matching the masks in
        // FromUshortArray. With the defaults, bits 0, 2, 3, 4 and 6 are set, giving 0x5D.
        int flag = 0;
        flag |= Convert.ToUInt16(IsBuzzerAlwaysOn);
        flag |= Convert.ToUInt16(IsBuzzerTriggerBattery) << 1;
        flag |= Convert.ToUInt16(IsBuzzerTriggerBoardTamper) << 2;
        flag |= Convert.ToUInt16(IsBuzzerTriggerZoneTamper) << 3;
        flag |= Convert.ToUInt16(IsBuzzerTriggerTmLed) << 4;
        flag |= Convert.ToUInt16(IsPowerOnRecoveryMode) << 5;
        flag |= Convert.ToUInt16(IsTmLedControlMode) << 6;
        list.Add((ushort)flag);
        // Only bits 0 to 6 can be set in flag, so this shift always yields zero; the word keeps
        // the layout at four words.
        list.Add((ushort)(flag >> 16));
        return list.ToArray();
    }
}
