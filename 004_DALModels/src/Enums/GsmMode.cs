namespace DAL.Enums;

/// <summary>
/// Use of a SIM card
/// </summary>
public enum GsmMode : byte
{
    NotUsed,
    Pcn,
    RemoteAccess,
}
