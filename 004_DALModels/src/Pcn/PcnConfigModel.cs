/*
 * Holds a PCN flag, a 6-byte password and a 32-bit device number, packed as six ushort words in
 * that order, with the number low word first.
 */
namespace DAL.Models.Pcn;

using DAL.Enums;
using DAL.Models.Interfaces;
using Features;

public class PcnConfigModel : IConfiguration
{
    public ConfigType Type { get; } = ConfigType.Pcn;

    public byte[] Password { get; set; } = new byte[6];

    public bool IsUsed { get; set; }

    public uint DeviceNumber { get; set; }

    public void FromUshortArray(ushort[] array)
    {
        if (array.Length < (Password.Length / 2) + 3)
        {
            return;
        }

        // Only the exact value 1 reads as used; any other word, including 2, reads as unused.
        IsUsed = array[0] == 1;
        var pcnConfig = array.Skip(1).ToArray();
        System.Buffer.BlockCopy(pcnConfig, 0, Password, 0, Password.Length);
        DeviceNumber = (uint)pcnConfig[Password.Length / 2] | (((uint)pcnConfig[(Password.Length / 2) + 1]) << 16);
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>(1);
        System.Runtime.InteropServices.CollectionsMarshal.SetCount(list, 1);

        // The span is written before any append, since growing the list would move its buffer away
        // from the span.
        Span<ushort> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(list);
        span[0] = Convert.ToUInt16(IsUsed);

        _ = CustomCopy.CopyByteArrayToList(ref list, Password);
        list.Add((ushort)(DeviceNumber & 0xffff));
        list.Add((ushort)((DeviceNumber >> 16) & 0xffff));
        return list.ToArray();
    }
}
