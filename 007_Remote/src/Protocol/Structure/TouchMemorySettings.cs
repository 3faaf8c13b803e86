namespace Remote.Protocol.Structure;

/// <summary>
/// Settings of the Touch Memory reader while a key is read
/// </summary>
public class TouchMemorySettings
{
    public bool IsNoReactionMode { get; set; }

    public bool IsInitCryptoMode { get; set; }

    public byte[] CryptoBuffer { get; set; } = [];

    /// <summary>
    /// First word: flags (bit 0 - no reaction, bit 1 - crypto init), then the crypto buffer
    /// </summary>
    public ushort[] ToUshortArray()
    {
        var flags = (ushort)(Convert.ToUInt16(IsNoReactionMode) | (Convert.ToUInt16(IsInitCryptoMode) << 1));
        return [flags, .. ParameterStruct.ByteArrayToUShortArray(CryptoBuffer)];
    }
}
