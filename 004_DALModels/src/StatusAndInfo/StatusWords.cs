using System.Text;

namespace DAL.Models.StatusAndInfo;

/// <summary>
/// Reading of the status words: flags, 32-bit values (low word first), bytes and UTF-8 strings (low byte first)
/// </summary>
internal static class StatusWords
{
    public static bool Bit(ushort word, int bit) => ((word >> bit) & 1) != 0;

    public static uint UInt(ushort[] data, int index) => (uint)(data[index] | (data[index + 1] << 16));

    public static byte[] Bytes(ushort[] data, int index, int count)
    {
        var result = new byte[count];
        Buffer.BlockCopy(data, index * 2, result, 0, count);
        return result;
    }

    public static string Text(ushort[] data, int index, int byteCount)
        => Encoding.UTF8.GetString(Bytes(data, index, byteCount)).TrimEnd('\0');
}
