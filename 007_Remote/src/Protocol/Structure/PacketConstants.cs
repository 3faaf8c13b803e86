namespace Remote.Protocol.Structure;

/// <summary>
/// Constants for protocol packets
/// </summary>
public static class PacketConstants
{
    #region Consts
    /// <summary>
    /// Decryption mark (if message encrypted / not)
    /// </summary>
    public const ushort DECRYPTION_MARK = 56871; // 0xDE27

    /// <summary>
    /// Value for packet (FTService request )
    /// </summary>
    public const ushort START_OF_PACKET_REQUEST_CODE = 58880; // 0xE600

    /// <summary>
    /// Value for packet (FTSrvice answer)
    /// </summary>
    public const ushort START_OF_PACKET_ANSWER_CODE = 59136; // 0xE700

    /// <summary>
    /// Maximum length of packet
    /// </summary>
    public const ushort MAX_PACKET_SIZE = 1200;

    /// <summary>
    /// Version of packet
    /// </summary>
    public const ushort PROTOCOL_VERSION = 0x01;
	#endregion
}
