/*
 * Holds one configuration as a type-and-word-count head followed by its data words, and parses
 * that form from bytes.
 */
using DAL.Enums;

namespace DAL.Models.Configuration;

/// <summary>
/// A configuration in transfer form: head (type, size) and data
/// </summary>
public class TemplateConfig
{
    public ConfigType Type { get; set; }

    public ushort[] Data { get; set; } = [];

    public ushort[] HeadToUshortArray() => [(ushort)Type, (ushort)Data.Length];

    public ushort[] ToUshortArray() => [.. HeadToUshortArray(), .. Data];

    public static bool TryParse(byte[] data, out TemplateConfig config, out byte[] rest)
    {
        config = new TemplateConfig();
        rest = data;
        if (data.Length < 4)
        {
            return false;
        }

        var type = (ConfigType)BitConverter.ToUInt16(data, 0);
        var size = BitConverter.ToUInt16(data, 2);
        // Fails on a type outside ConfigType or a size the buffer can't hold: size 3 needs 4 + 3 ×
        // 2 = 10 bytes.
        if (!Enum.IsDefined(type) || data.Length < 4 + (size * 2))
        {
            return false;
        }

        config.Type = type;
        config.Data = new ushort[size];
        Buffer.BlockCopy(data, 4, config.Data, 0, size * 2);
        // rest is what follows this config so the next can be parsed; on failure it stays the
        // whole input.
        rest = data[(4 + (size * 2))..];
        return true;
    }
}
