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

namespace DAL.Contexts.Interfaces;

/// <summary>
/// Everything known of the device: its configuration, its contexts, its status and its journal
/// </summary>
public interface IDeviceContext
{
    DeviceConfigurationModel DeviceConfiguration { get; }
    DeviceInfoModel DeviceInfo { get; set; }
    FlasherRemoteInfoModel FlasherRemoteInfo { get; set; }
    ZoneConfigModel ZoneConfig { get; set; }
    AreaConfigModel AreaConfig { get; set; }
    UserKeyConfigModel UserKeyConfig { get; set; }
    PoliceKeyConfigModel PoliceKeyConfig { get; set; }
    MonterKeyConfigModel MonterKeyConfig { get; set; }
    SecurityModel Security { get; set; }
    EthernetConfigModel EthernetConfig { get; set; }
    GsmConfigModel GsmConfig { get; set; }
    PcnConfigModel PcnConfig { get; set; }
    ManufactureModel Manufacture { get; set; }
    InternalLogicModel InternalLogic { get; set; }
    JournalModel Journal { get; set; }

    /// <summary>
    /// The configurations (contexts) written to the device and to a file
    /// </summary>
    IConfiguration[] Configurations { get; }

    /// <summary>
    /// Sizes every model from the device configuration and puts the default values in them
    /// </summary>
    void Init(DeviceConfigurationModel deviceConfiguration);
}
