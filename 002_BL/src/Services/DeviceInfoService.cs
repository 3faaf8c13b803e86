/*
 * Turns the device status held in the shared device context into view models and rebuilds them
 * after a successful remote read. The constructor builds them once. Process asks the remote
 * service to fill the context's device info, then calls Update and fires RefreshRequest. Update
 * assigns new arrays and objects instead of editing the old ones.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels.StatusAndInfo;
using BL.ViewModels.StatusAndInfo.Gsm;
using BL.ViewModels.StatusAndInfo.Pcn;
using DAL.Contexts.Interfaces;
using DAL.Models.StatusAndInfo;
using Remote.Drivers.Interfaces;
using Remote.Responses.Enums;
using Remote.Services.Interfaces;

namespace BL.Services;

public class DeviceInfoService : IDeviceInfoService
{
    private readonly IDeviceContext _context;
    
    public required bool IsPcnUsed { get; set; }
    public required Action? RefreshRequest { get; set; }
    public ZoneStatusViewModel[] ZonesStatus { get; set; } = [];
    public AreaStatusViewModel[] AreasStatus { get; set; } = [];
    public DeviceStateViewModel DeviceState { get; set; } = new();
    public PowerChannelViewModel[] PowerChannels { get; set; } = [];
    public ArpTableViewModel ArpTable { get; set; } = new();
    public GsmInfoViewModel GsmInfo { get; set; } = new();
    public PcnInfoViewModel PcnInfo { get; set; } = new();
    public DeviceConfigurationViewModel DeviceConfiguration { get; set; } = new();

    /// <summary>
    /// Update runs here, before any object initializer sets the required properties, so an
    /// IsPcnUsed value given there stays in effect until the next Update.
    /// </summary>
    public DeviceInfoService(IDeviceContext context)
    {
        _context = context;
        Update();
    }

    public void Process(IRemoteService remote, IRemoteDriver driver)
    {
        // The out value is discarded. On any result other than Success, the view models and
        // listeners are left untouched.
        var result = remote.GetDeviceInfo(driver, _context.DeviceInfo, out _);
        if (result != RequestResult.Success) return;
        Update();
        RefreshRequest?.Invoke();
    }
    
    public void Update()
    {
        // Voltage.Zone must have at least as many entries as ZonesStatus, or the indexing below
        // throws.
        ZonesStatus = new ZoneStatusViewModel[_context.DeviceInfo.ZonesStatus.Length];
        for (var i = 0; i < ZonesStatus.Length; i++)
        {
            ZonesStatus[i] = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.ZonesStatus[i],
                _context.DeviceInfo.Voltage.Zone[i], i, GetZoneName(i));
        }
        
        AreasStatus = new AreaStatusViewModel[_context.DeviceInfo.AreasStatus.Length];
        for (var i = 0; i < AreasStatus.Length; i++)
        {
            AreasStatus[i] = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.AreasStatus[i], i);
        }
        
        DeviceState = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.DeviceState);

        PowerChannels = new PowerChannelViewModel[_context.DeviceInfo.PowerChannels.Length];
        for (var i = 0; i < PowerChannels.Length; i++)
        {
            PowerChannels[i] = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.PowerChannels[i], i);
        }
        
        ArpTable = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.ArpTable);
        DeviceConfiguration = StatusAndInfoMappings.ToViewModel(_context.DeviceConfiguration);
        GsmInfo = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.GsmInfo);
        // The SIM count is SIMs per module times modules. For example, 2 SIMs on each of 3 modules
        // gives 6.
        PcnInfo = StatusAndInfoMappings.ToViewModel(_context.DeviceInfo.PcnInfo,
            _context.DeviceConfiguration.NumOfSimPerModule * _context.DeviceConfiguration.NumOfGsmModules,
            _context.DeviceConfiguration.NumOfChannelsPerSim, _context.DeviceConfiguration.NumOfEthChannels);
        IsPcnUsed = _context.PcnConfig.IsUsed;
    }

    /// <summary>
    /// The tamper index is checked first, so it wins if both indices match. Any other index gets a
    /// 1-based label, so index 0 becomes "Шлейф 1".
    /// </summary>
    private string GetZoneName(int index)
    {
        if (index == _context.DeviceConfiguration.TamperZoneIndex)
        {
            return "Тамперный";
        }

        if (index == _context.DeviceConfiguration.AckButtonIndex)
        {
            return "Кнопка ПДТВ";
        }

        return $"Шлейф {index + 1}";
    }
}
