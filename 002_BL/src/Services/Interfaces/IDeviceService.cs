/*
 * Top-level device facade that exposes one sub-service per configuration or status section,
 * connection state flags, and caller-set callbacks for connection changes, progress and messages.
 * Begin takes the remote service and driver, with End, Reset and Process alongside it. Operations
 * that can fail return a bool and report text through an out errorMessage.
 */
using DAL.Models.Journal;
using Remote.Drivers.Interfaces;
using Remote.Services.Interfaces;

namespace BL.Services.Interfaces;

public interface IDeviceService
{
    // services
    IZoneService ZoneService { get; }
    IAreaService AreaService { get; }
    IEthernetService EthernetService { get; }
    IGsmService GsmService { get; }
    IPcnService PcnService { get; }
    IKeyService KeyService { get; }
    IJournalService JournalService { get; }
    IManufactureService ManufactureService { get; }
    IDeviceInfoService DeviceInfoService { get; }
    IInternalLogicService InternalLogicService { get; }
    IFlasherService FlasherService { get; }
    bool IsCloseConnectionRequest { get; set; }

    string Password { get; set; }

    bool IsConnectionEstablished { get; }
    bool IsConnected { get; }
    bool IsTypeBootloader { get; }

    /// <summary>
    /// These callbacks are plain Action properties the caller assigns. The int variants carry
    /// progress values, and the tuple variants carry a message with an error flag.
    /// </summary>
    Action ConnectionEstablished { get; set; }
    Action ConnectionLost { get; set; }
    Action ConnectionRestored { get; set; }
    Action RefreshRequest { get; set; }
    Action<string> UpdatesStatusChanged { get; set; }
    Action<int> GetJournalProgressChanged { get; set; }
    Action<int> ConnectAndWriteProgressChanged { get; set; }
    Action<(string Message, bool IsError)> OnWriteProgramm { get; set; }
    Action<(string Message, bool IsError)> OnFirmwareUpdate { get; set; }

    void End();
    void Reset();
    void Begin(IRemoteService remoteService, IRemoteDriver driver);
    void Process(out List<string> messages);

    void UpdateFirmware();
    void WriteConfiguration();
    /// <summary>
    /// Configuration crosses this interface as a raw byte array in both directions.
    /// </summary>
    bool SaveConfiguration(out byte[] data, out string errorMessage);
    bool LoadConfiguration(byte[] data, out string errorMessage);
    bool GetTmKey(out string keyCode, out string errorMessage);
    bool GetJournalInfo(out JournalModel info, out string errorMessage);
    bool GetJournal(out string errorMessage);

    string GetSerialNumber();
    string GetMacAddress();
}
