/*
 * Fills each configuration of a DeviceContext with values other than its defaults. It then copies
 * every one through ToUshortArray and FromUshortArray into a fresh context, matched by Type. The
 * checks confirm that eleven distinct types exist, that each copy serializes to the same array,
 * and that strings, key codes, Manufacture and 32-bit values survive.
 */
using DAL.Contexts;
using DAL.Enums;

namespace Tests;

public class ConfigurationModelTests
{
    [Fact]
    public void EveryConfigurationReadsBackItsOwnArray()
    {
        var context = new DeviceContext();
        context.ZoneConfig.Zones[1].Type = ZoneType.EntryExit;
        context.ZoneConfig.Zones[1].TimeToEnterSec = 30;
        // 0b101 places zones 0 and 2 in area 2.
        context.AreaConfig.Area[2].IsZoneUsed = 0b101;
        context.AreaConfig.Area[2].IsAckButtonUsed = true;
        context.AreaConfig.ButtonWaitTime = 15;
        context.UserKeyConfig.Keys[3].Dallas.StringToKeyCode("01 A2 B3 C4 D5 E6 F7 08");
        // 0b11 gives the key areas 0 and 1.
        context.UserKeyConfig.Keys[3].AreaMask = 0b11;
        context.PoliceKeyConfig.Keys[0].StringToKeyCode("01 02 03 04 05 06 07 08");
        context.MonterKeyConfig.Keys[1].StringToKeyCode("33 02 03 04 05 06 07 09");
        context.Manufacture.SerialNumber = "SN-777";
        context.Manufacture.Mac = [2, 0, 0, 1, 2, 3];
        context.Manufacture.DateTime = 123456;
        context.EthernetConfig.IsStaticIP = true;
        context.EthernetConfig.LocalhostIP = [10, 0, 0, 5];
        context.EthernetConfig.UdpEndPoint[1].DestinationPort = 7001;
        context.EthernetConfig.RemotePort = 704;
        context.GsmConfig.Sim[1].Apn = "internet";
        context.GsmConfig.Sim[1].Mode = GsmMode.Pcn;
        context.GsmConfig.UdpEndPoint[3].Ip = [8, 8, 4, 4];
        context.GsmConfig.RemotePort = 705;
        context.PcnConfig.IsUsed = true;
        context.PcnConfig.Password = [1, 2, 3, 4, 5, 6];
        context.PcnConfig.DeviceNumber = 70000;
        context.Security.MainPassword[0] = (byte)'9';
        // 70000 exceeds 65535, so the check at the end passes only if this value travels in more
        // than one ushort.
        context.InternalLogic.BuzzerWorkTime = 70000;
        context.InternalLogic.IsPowerOnRecoveryMode = true;

        var copy = new DeviceContext();
        foreach (var model in context.Configurations)
        {
            // Single requires every Type to occur exactly once in the fresh context; otherwise the
            // copy throws.
            copy.Configurations.Single(c => c.Type == model.Type).FromUshortArray(model.ToUshortArray());
        }

        Assert.Equal(11, copy.Configurations.Select(c => c.Type).Distinct().Count());
        foreach (var model in context.Configurations)
        {
            Assert.Equal(model.ToUshortArray(), copy.Configurations.Single(c => c.Type == model.Type).ToUshortArray());
        }

        Assert.Equal("internet", copy.GsmConfig.Sim[1].Apn);
        Assert.True(copy.Manufacture.IsEqual(context.Manufacture));
        Assert.Equal("01 A2 B3 C4 D5 E6 F7 08", copy.UserKeyConfig.Keys[3].Dallas.KeyCodeToString());
        Assert.Equal(70000u, copy.InternalLogic.BuzzerWorkTime);
        Assert.Equal(ZoneType.EntryExit, copy.ZoneConfig.Zones[1].Type);
    }
}
