/*
 * Holds one parameter as a code and data words, and converts between words and bytes with a raw
 * memory copy.
 */
using Remote.Protocol.Enums;

namespace Remote.Protocol.Structure;

/// <summary>
/// One parameter of a packet: code, size of data in bytes, data
/// </summary>
public struct ParameterStruct
{
    public Parameters parameter;
    public ushort[] data;

    public byte[] ToByteArray()
    {
        var dataBytes = UShortArrayToByteArray(data ?? []);
        var result = new byte[4 + dataBytes.Length];
        BitConverter.GetBytes((ushort)parameter).CopyTo(result, 0);
        // The size field counts bytes, twice the number of words, so 3 words give 6.
        BitConverter.GetBytes((ushort)dataBytes.Length).CopyTo(result, 2);
        dataBytes.CopyTo(result, 4);
        return result;
    }

    public static byte[] UShortArrayToByteArray(ushort[] data)
    {
        var result = new byte[data.Length * 2];
        Buffer.BlockCopy(data, 0, result, 0, result.Length);
        return result;
    }

    public static ushort[] ByteArrayToUShortArray(byte[] data)
    {
        // Rounds up, so 3 bytes give 2 words and the last word has a zero high byte.
        var result = new ushort[(data.Length + 1) / 2];
        Buffer.BlockCopy(data, 0, result, 0, data.Length);
        return result;
    }
}
