namespace DAL.Enums;

/// <summary>
/// Type of a zone (index in ZoneService.PossibleTypes)
/// </summary>
public enum ZoneType : byte
{
    NotUsed,
    Security,
    EntryExit,
    Holdup,
    Emergency,
}
