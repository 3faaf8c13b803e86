/*
 * Holds every model of one device and builds them all from a DeviceConfigurationModel. The
 * constructor calls Init with the default configuration, and a later Init call with a
 * configuration read from the device replaces each model with a fresh instance sized to it,
 * dropping values held by the old ones. Configurations gathers the models that serialise as ushort
 * words for writing to the device or a file.
 */
using DAL.Contexts.Interfaces;
using DAL.Models.Areas;
using DAL.Models.Configuration;
using DAL.Models.Interfaces;
using DAL.Models.InternalLogic;
using DAL.Models.Journal;
using DAL.Models.Keys;
using DAL.Models.Manufacture;
using DAL.Models.Network;
using DAL.Models.Pcn;
using DAL.Models.Security;
using DAL.Models.StatusAndInfo;
using DAL.Models.Zones;

namespace DAL.Contexts;

public class DeviceContext : IDeviceContext
{
    public static int SerialNumberLength { get; } = 16;

    public DeviceConfigurationModel DeviceConfiguration { get; private set; }
    public DeviceInfoModel DeviceInfo { get; set; }
    public FlasherRemoteInfoModel FlasherRemoteInfo { get; set; }
    public ZoneConfigModel ZoneConfig { get; set; }
    public AreaConfigModel AreaConfig { get; set; }
    public UserKeyConfigModel UserKeyConfig { get; set; }
    public PoliceKeyConfigModel PoliceKeyConfig { get; set; }
    public MonterKeyConfigModel MonterKeyConfig { get; set; }
    public SecurityModel Security { get; set; }
    public EthernetConfigModel EthernetConfig { get; set; }
    public GsmConfigModel GsmConfig { get; set; }
    public PcnConfigModel PcnConfig { get; set; }
    public ManufactureModel Manufacture { get; set; }
    public InternalLogicModel InternalLogic { get; set; }
    public JournalModel Journal { get; set; }

    /// <summary>
    /// Built anew on each read from the current properties, so it reflects models swapped in
    /// through setters; its order matches ConfigType values 1 to 11.
    /// </summary>
    public IConfiguration[] Configurations =>
    [
        InternalLogic, UserKeyConfig, PoliceKeyConfig, MonterKeyConfig, Manufacture,
        EthernetConfig, GsmConfig, PcnConfig, Security, ZoneConfig, AreaConfig,
    ];

    public DeviceContext()
    {
        Init(new DeviceConfigurationModel());
    }

    public void Init(DeviceConfigurationModel deviceConfiguration)
    {
        var config = deviceConfiguration;
        // With the defaults, 1 module × 2 SIMs gives 2 SIMs, and GsmConfig gets 2 × 2 = 4
        // channels.
        var numOfSims = config.NumOfGsmModules * config.NumOfSimPerModule;
        // Stores the passed object itself, so later changes to it show through
        // DeviceConfiguration.
        DeviceConfiguration = config;
        DeviceInfo = new DeviceInfoModel(config);
        FlasherRemoteInfo = new FlasherRemoteInfoModel();
        ZoneConfig = new ZoneConfigModel(config.NumOfZones);
        AreaConfig = new AreaConfigModel(config.NumOfAreas, config.NumOfZones);
        UserKeyConfig = new UserKeyConfigModel(config.NumOfUserKeys);
        PoliceKeyConfig = new PoliceKeyConfigModel(config.NumOfPoliceKeys);
        MonterKeyConfig = new MonterKeyConfigModel(config.NumOfMonterKeys);
        Security = new SecurityModel();
        EthernetConfig = new EthernetConfigModel(config.NumOfEthChannels);
        GsmConfig = new GsmConfigModel(numOfSims, numOfSims * config.NumOfChannelsPerSim);
        PcnConfig = new PcnConfigModel();
        Manufacture = new ManufactureModel(SerialNumberLength);
        InternalLogic = new InternalLogicModel();
        Journal = new JournalModel();
    }
}
