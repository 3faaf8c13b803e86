/*
 * Holds the device's live status, with every array sized once from the configuration at
 * construction. Each Init method takes one block of words holding its elements back to back and
 * hands each element the words from its offset onward, stopping at the first element whose block
 * is incomplete, so later elements keep their old values. A new configuration needs a new
 * instance, which DeviceContext.Init creates.
 */
using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.StatusAndInfo.Gsm;
using DAL.Models.StatusAndInfo.Pcn;

namespace DAL.Models.StatusAndInfo;

/// <summary>
/// Live status of the device, sized from its configuration
/// </summary>
public class DeviceInfoModel
{
    public ZoneStatusModel[] ZonesStatus { get; }
    public AreaStatusModel[] AreasStatus { get; }
    public PowerChannelModel[] PowerChannels { get; }
    public DeviceStateModel DeviceState { get; } = new();
    public VoltageModel Voltage { get; }
    public ArpTableModel ArpTable { get; }
    public GsmInfoModel GsmInfo { get; }
    public PcnInfoModel PcnInfo { get; }

    public DeviceInfoModel(DeviceConfigurationModel config)
    {
        ZonesStatus = new ZoneStatusModel[config.NumOfZones];
        for (int i = 0; i < ZonesStatus.Length; i++)
        {
            ZonesStatus[i] = new ZoneStatusModel();
        }

        AreasStatus = new AreaStatusModel[config.NumOfAreas];
        for (int i = 0; i < AreasStatus.Length; i++)
        {
            AreasStatus[i] = new AreaStatusModel();
        }

        // One model per PowerChannel member in value order, four in all, so InitPowerChannels
        // reads them as Power, BackupBattery, Dc5V, Dc12V.
        PowerChannels = [.. Enum.GetValues<PowerChannel>().Select(channel => new PowerChannelModel { Channel = channel })];
        Voltage = new VoltageModel(config.NumOfZones);
        ArpTable = new ArpTableModel(config);
        GsmInfo = new GsmInfoModel(config.NumOfGsmModules, config.NumOfSimPerModule);
        // One PCN channel per end point.
        PcnInfo = new PcnInfoModel(config.NumOfEndpoints);
    }

    /// <summary>Zones one after another, 6 words each (ZoneStatusModel)</summary>
    public void InitZonesStatus(ushort[] data)
    {
        for (int i = 0; i < ZonesStatus.Length && (i + 1) * ZoneStatusModel.Length <= data.Length; i++)
        {
            ZonesStatus[i].FromUshortArray(data[(i * ZoneStatusModel.Length)..]);
        }
    }

    /// <summary>Areas one after another, 2 words each (AreaStatusModel)</summary>
    public void InitAreasStatus(ushort[] data)
    {
        // With 4 areas and 5 words, areas 0 and 1 are read (4 ≤ 5) and area 2 is not, since it
        // needs 6.
        for (int i = 0; i < AreasStatus.Length && (i + 1) * AreaStatusModel.Length <= data.Length; i++)
        {
            AreasStatus[i].FromUshortArray(data[(i * AreaStatusModel.Length)..]);
        }
    }

    /// <summary>Power channels in the order of PowerChannel, 6 words each (PowerChannelModel)</summary>
    public void InitPowerChannels(ushort[] data)
    {
        for (int i = 0; i < PowerChannels.Length && (i + 1) * PowerChannelModel.Length <= data.Length; i++)
        {
            PowerChannels[i].FromUshortArray(data[(i * PowerChannelModel.Length)..]);
        }
    }
}
