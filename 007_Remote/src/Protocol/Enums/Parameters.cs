namespace Remote.Protocol.Enums;

/// <summary>
/// Codes of the protocol parameters
/// </summary>
public enum Parameters : ushort
{
    EmptyParameter = 0,

    // Diagnostics
    Ping = 1,
    AccessBreach = 2,
    Message = 3,

    // Configuration
    DeviceConfiguration = 0x10,
    ContextInfo,
    GetContext,
    Context,
    BeginWriteConfig,
    EndWriteConfig,
    WriteContextResult,

    // Touch Memory
    TouchMemorySettings = 0x20,
    GetTmKey,

    // Journal
    GetJournalInfo = 0x30,
    GetJournalData,

    // Status and information
    ZonesStatus = 0x40,
    AreasStatus,
    PowerChannelsStatus,
    DeviceState,
    Voltage,
    ArpTable,
    GsmInfo,
    PcnInfo,
    DateTime,

    // Bootloader
    RebootToBootloader = 0x50,
    BL_Ping,
    FW_BeginUpdate,
    FW_ExecuteUpdate,
}
