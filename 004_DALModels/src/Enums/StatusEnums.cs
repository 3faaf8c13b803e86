/*
 * Status codes the models cast straight from device words; members without an explicit value are
 * numbered from zero in declaration order, so reordering members changes how words decode.
 */
namespace DAL.Enums;

/// <summary>
/// Status of a zone, an area or a tamper
/// </summary>
public enum ElementStatus : ushort
{
    Disabled,
    Normal,
    ShortCircuit,
    OpenCircuit,
    OneSensorError,
    TwoSensorsError,
    Emergency,
    ForceRestore,
    ExitTimeRestore,
    EntryTimeRestore,
    MalfunctionRestoreAlarm,
    MalfunctionShortCircuitAlarm,
    MalfunctionOpenCircuitAlarm,
    MalfunctionOneSensorAlarm,
    MalfunctionTwoSensorsAlarm,
    MalfunctionAlarm,
}

/// <summary>
/// DeviceInfoModel creates one power channel per member in value order and reads their words in
/// that order, so adding a member changes both.
/// </summary>
public enum PowerChannel : ushort
{
    Power,
    BackupBattery,
    Dc5V,
    Dc12V,
}

public enum PowerChannelStatus : ushort
{
    NotInitialized,
    Normal,
    Low,
    Critical,
    OverVoltage,
}

public enum PcnChannelStatus : ushort
{
    Test,
    Normal,
    Malfunction,
    Uninitialized,
    /// <summary>
    /// Alias for value 3: both names compare equal, and ToString may give either.
    /// </summary>
    NotInitialized = Uninitialized,
}

public enum PcnChannelExpStatus : ushort
{
    UnknownError,
    NotUsed,
    DataTransfer,
    Reserving,
    Waiting,
    OtherError,
    ConfigError,
    InitializeError,
    IpError,
    NotConnected,
    DhcpWorkError,
    SimCardError,
    SimPinError,
    NetworkError,
    NetworkRegistrationError,
    NetworkSingnalError,
    NoResponseError,
}

/// <summary>
/// Unlike the others here, this enum has int as its base type.
/// </summary>
public enum PcnChannelMalfReason
{
    Normal,
    NoResponse,
    HardwareFailure,
    SimFailure,
    Error,
}

public enum GsmModuleStatus : ushort
{
    Off,
    PowerOnStart,
    PowerSupplyCheck,
    PowerOnPulse,
    PowerOnWait,
    On,
    PowerOffStart,
    PowerSupplyError,
    ReadyToOff,
}

public enum GsmSimStatus : ushort
{
    Unknown,
    Norm,
    SimPinError,
    SearchingNetwork,
    SimInitError,
    SimInitTimeouterror,
    SimRegNetworkError,
    SimInit,
    SimEmpty,
    SimConnectError,
    SimTestContextInitError,
    SimNetworkLost,
    SimServiceError,
    SimPukError,
    SimPowerError,
    Searchingtimeout,
}
