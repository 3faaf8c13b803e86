/*
 * Live device status for display: zone, area and power-channel states, device state, ARP table,
 * GSM and PCN info, and device configuration. Process takes a remote service and a driver, Update
 * takes nothing, and RefreshRequest is a callback the implementation can invoke.
 */
using BL.ViewModels.StatusAndInfo;
using BL.ViewModels.StatusAndInfo.Gsm;
using BL.ViewModels.StatusAndInfo.Pcn;
using Remote.Drivers.Interfaces;
using Remote.Services.Interfaces;

namespace BL.Services.Interfaces;

public interface IDeviceInfoService
{
    bool IsPcnUsed { get; set; }
    ZoneStatusViewModel[] ZonesStatus { get; set; }
    AreaStatusViewModel[] AreasStatus { get; set; }
    DeviceStateViewModel DeviceState { get; set; }
    PowerChannelViewModel[] PowerChannels { get; set; }
    ArpTableViewModel ArpTable { get; set; }
    GsmInfoViewModel GsmInfo { get; set; }
    PcnInfoViewModel PcnInfo { get; set; }
    DeviceConfigurationViewModel DeviceConfiguration { get; set; }

    Action RefreshRequest { get; set; }

    void Process(IRemoteService remote, IRemoteDriver driver);
    void Update();
}
