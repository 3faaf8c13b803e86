namespace DAL.Enums;

/// <summary>
/// Type of a device configuration (context)
/// </summary>
public enum ConfigType : ushort
{
    InternalLogic = 1,
    UserKey,
    PoliceKey,
    MonterKey,
    Manufacture,
    Ethernet,
    Gsm,
    Pcn,
    Security,
    Zone,
    Area,
}
