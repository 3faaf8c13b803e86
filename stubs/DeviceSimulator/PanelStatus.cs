// Stand-in for the alarm panel (a device that can't run here): computes the panel's live status from its configuration.
using DAL.Contexts.Interfaces;
using DAL.Enums;
using DAL.Models.Network;
using Features;

namespace DeviceSimulator;

/// <summary>
/// Status answers of the panel in the layouts that DAL.Models.StatusAndInfo reads
/// </summary>
public static class PanelStatus
{
    private const ushort ZoneNominalMv = 6000;
    private const ushort GsmSignalRaw = 20;
    private const int GsmRevisionLength = 20;

    public static ushort[] ZonesStatus(IDeviceContext context)
    {
        var list = new List<ushort>();
        var zones = context.ZoneConfig.Zones;
        for (int i = 0; i < zones.Length; i++)
        {
            var isEntryExit = zones[i].Type == ZoneType.EntryExit;
            uint enterMs = isEntryExit ? zones[i].TimeToEnterSec * 1000u : 0;
            uint exitMs = isEntryExit ? zones[i].TimeToExitSec * 1000u : 0;
            list.Add((ushort)(zones[i].Type == ZoneType.NotUsed ? ElementStatus.Disabled : ElementStatus.Normal));
            list.Add(Flags(IsZoneOnGuard(context, i)));
            list.AddRange([Low(enterMs), High(enterMs), Low(exitMs), High(exitMs)]);
        }

        return [.. list];
    }

    public static ushort[] AreasStatus(IDeviceContext context)
    {
        var list = new List<ushort>();
        foreach (var area in context.AreaConfig.Area)
        {
            var isUsed = area.IsZoneUsed != 0;
            var isOnGuard = Enumerable.Range(0, context.ZoneConfig.Zones.Length)
                .Any(zone => IsInMask(area.IsZoneUsed, zone) && IsZoneOnGuard(context, zone));
            list.Add((ushort)(isUsed ? ElementStatus.Normal : ElementStatus.Disabled));
            list.Add(Flags(isOnGuard, false, isUsed));
        }

        return [.. list];
    }

    public static ushort[] PowerChannels()
    {
        var list = new List<ushort>();
        foreach (var channel in Enum.GetValues<PowerChannel>())
        {
            ushort nominal = channel == PowerChannel.Dc5V ? (ushort)5000 : (ushort)12000;
            ushort over = (ushort)(nominal * 120 / 100);
            ushort normal = (ushort)(nominal * 90 / 100);
            ushort low = (ushort)(nominal * 80 / 100);
            ushort critical = (ushort)(nominal * 70 / 100);
            // The voltage is the nominal one, between the limits: the channel is normal
            list.AddRange([(ushort)PowerChannelStatus.Normal, nominal, over, normal, low, critical]);
        }

        return [.. list];
    }

    public static ushort[] DeviceState(IDeviceContext context, uint clock)
    {
        var zonesOnGuard = (ushort)Enumerable.Range(0, context.ZoneConfig.Zones.Length).Count(zone => IsZoneOnGuard(context, zone));
        return [Flags(zonesOnGuard > 0), 0, 0, 0, zonesOnGuard, Low(clock), High(clock)];
    }

    public static ushort[] Voltage(IDeviceContext context)
        => [.. context.ZoneConfig.Zones.Select(zone => zone.Type == ZoneType.NotUsed ? (ushort)0 : ZoneNominalMv)];

    public static ushort[] ArpTable(IDeviceContext context)
    {
        var ethernet = context.EthernetConfig;
        var isPcnEthUsed = context.PcnConfig.IsUsed && context.DeviceConfiguration.IsEthernetUsed;
        var list = new List<ushort> { Flags(isPcnEthUsed, ethernet.IsStaticIP, context.DeviceConfiguration.IsEthernetUsed) };
        CustomCopy.CopyByteArrayToList(ref list, ethernet.SubnetMask);
        foreach (var endPoint in EndPoints(context))
        {
            CustomCopy.CopyByteArrayToList(ref list, endPoint.Ip);
            CustomCopy.CopyByteArrayToList(ref list, new byte[8]);
            list.AddRange([endPoint.LocalPort, endPoint.DestinationPort]);
        }

        return [.. list];
    }

    public static ushort[] GsmInfo(IDeviceContext context)
    {
        var config = context.DeviceConfiguration;
        var sims = context.GsmConfig.Sim;
        var list = new List<ushort> { Flags(config.IsGsmUsed, sims.Any(sim => sim.Mode == GsmMode.Pcn)) };
        for (int module = 0; module < config.NumOfGsmModules; module++)
        {
            var moduleSims = sims.Skip(module * config.NumOfSimPerModule).Take(config.NumOfSimPerModule).ToArray();
            var isUsed = config.IsGsmUsed && moduleSims.Any(sim => sim.Mode != GsmMode.NotUsed);
            var currentSim = Math.Max(0, Array.FindIndex(moduleSims, sim => sim.Mode != GsmMode.NotUsed));
            ushort signal = isUsed ? GsmSignalRaw : (ushort)0;
            list.Add(Flags(isUsed, moduleSims.Any(sim => sim.Mode == GsmMode.Pcn)));
            list.AddRange([(ushort)(isUsed ? GsmModuleStatus.On : GsmModuleStatus.Off), (ushort)currentSim, signal, (ushort)(signal * 100 / 31), 0, 0]);
            CustomCopy.CopyStringToList(ref list, isUsed ? "Стенд" : string.Empty, GsmRevisionLength);
            for (int i = 0; i < config.NumOfSimPerModule; i++)
            {
                var mode = i < moduleSims.Length ? moduleSims[i].Mode : GsmMode.NotUsed;
                var isSimUsed = isUsed && mode != GsmMode.NotUsed;
                list.AddRange([Flags(isSimUsed, mode == GsmMode.Pcn, isSimUsed), (ushort)(isSimUsed ? GsmSimStatus.Norm : GsmSimStatus.Unknown), 0]);
            }
        }

        return [.. list];
    }

    public static ushort[] PcnInfo(IDeviceContext context)
    {
        var config = context.DeviceConfiguration;
        var isGsmHwReady = config.IsGsmUsed && config.NumOfGsmModules > 0;
        var endPoints = EndPoints(context);
        var list = new List<ushort>
        {
            Flags(false, false, false, isGsmHwReady, false, config.IsEthernetUsed, isGsmHwReady),
            0, 0, 0, 0, 0, 0, 0, 0, 0, (ushort)endPoints.Length,
        };
        for (int i = 0; i < endPoints.Length; i++)
        {
            var isUsed = context.PcnConfig.IsUsed && endPoints[i].Ip.Any(b => b != 0);
            list.AddRange([0, (ushort)i,
                (ushort)(isUsed ? PcnChannelStatus.Normal : PcnChannelStatus.Uninitialized),
                (ushort)(isUsed ? PcnChannelExpStatus.Waiting : PcnChannelExpStatus.NotUsed),
                0, 0, 0, 0, 0]);
        }

        return [.. list];
    }

    /// <summary>
    /// End points of the panel: Ethernet ones, then GSM ones
    /// </summary>
    private static UdpChannelEndpointModel[] EndPoints(IDeviceContext context)
        => [.. context.EthernetConfig.UdpEndPoint.Concat(context.GsmConfig.UdpEndPoint).Take(context.DeviceConfiguration.NumOfEndpoints)];

    private static bool IsInMask(ushort mask, int zone) => zone < 16 && ((mask >> zone) & 1) != 0;

    private static bool IsZoneOnGuard(IDeviceContext context, int zone)
        => context.ZoneConfig.Zones[zone].Type != ZoneType.NotUsed
            && context.AreaConfig.Area.Any(area => IsInMask(area.IsZoneUsed, zone));

    private static ushort Flags(params bool[] bits)
    {
        ushort result = 0;
        for (int i = 0; i < bits.Length; i++)
        {
            if (bits[i])
            {
                result |= (ushort)(1 << i);
            }
        }

        return result;
    }

    private static ushort Low(uint value) => (ushort)(value & 0xFFFF);

    private static ushort High(uint value) => (ushort)(value >> 16);
}
