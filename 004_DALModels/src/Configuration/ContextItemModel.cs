using DAL.Enums;
using System.Runtime.InteropServices;

namespace DAL.Models.Configuration;

/// <summary>
/// One item of the device's list of contexts: its type and its size in ushort
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public class ContextItemModel
{
    public ConfigType Type;
    public ushort Size;

    public void FromByteArray(byte[] data)
    {
        if (data.Length < Marshal.SizeOf<ContextItemModel>())
        {
            return;
        }

        Type = (ConfigType)BitConverter.ToUInt16(data, 0);
        Size = BitConverter.ToUInt16(data, 2);
    }
}
