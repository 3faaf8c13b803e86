/*
 * Maps the device configuration to a fixed binary layout: fields in declaration order, 1-byte
 * packing, booleans as single bytes and strings as fixed-width ANSI buffers. FromByteArray and
 * ToByteArray copy between this object and bytes of exactly that size through the marshaller; the
 * initialisers are the defaults DeviceContext builds its models from.
 */
using System.Runtime.InteropServices;

namespace DAL.Models.Configuration;

/// <summary>
/// Device configuration: what the device has (read from the device, stored in a configuration file)
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
public class DeviceConfigurationModel
{
    /// <summary>
    /// Declaration order and field types define the byte offsets; inserting, moving or retyping a
    /// field shifts every later one.
    /// </summary>
    public byte StructureVersion = 1;
    [MarshalAs(UnmanagedType.U1)] public bool IsPcnUsed = true;
    [MarshalAs(UnmanagedType.U1)] public bool IsGsmUsed = true;
    [MarshalAs(UnmanagedType.U1)] public bool IsEthernetUsed = true;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 16)] public string Version = string.Empty;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string DeviceName = string.Empty;
    [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string PcnName = string.Empty;
    public ushort NumOfEthChannels = 2;
    public ushort NumOfGsmModules = 1;
    public ushort NumOfSimPerModule = 2;
    public ushort NumOfChannelsPerSim = 2;
    public ushort TamperZoneIndex = 8;
    public ushort AckButtonIndex = 9;
    public ushort NumOfZoneInputs = 8;
    public ushort NumOfZones = 10;
    public ushort NumOfAreas = 4;
    public ushort NumOfRelays = 2;
    public ushort NumOfUserKeys = 16;
    public ushort NumOfPoliceKeys = 4;
    public ushort NumOfMonterKeys = 2;
    public ushort NumOfEndpoints = 6;

    public void FromByteArray(byte[] data)
    {
        // Too short a buffer leaves every field as it was; bytes past the marshalled size are not
        // read.
        if (data.Length < Marshal.SizeOf<DeviceConfigurationModel>())
        {
            return;
        }

        // Pinning stops the array from moving while the marshaller uses its raw address; finally
        // frees the pin even if marshalling throws.
        var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        try
        {
            Marshal.PtrToStructure(handle.AddrOfPinnedObject(), this);
        }
        finally
        {
            handle.Free();
        }
    }

    public byte[] ToByteArray()
    {
        var result = new byte[Marshal.SizeOf<DeviceConfigurationModel>()];
        var handle = GCHandle.Alloc(result, GCHandleType.Pinned);
        try
        {
            Marshal.StructureToPtr(this, handle.AddrOfPinnedObject(), false);
        }
        finally
        {
            handle.Free();
        }

        return result;
    }
}
