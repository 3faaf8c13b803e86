/*
 * Lays out the 30-byte packet header with no padding and converts it to and from bytes by
 * marshaling through a pinned array. The offsets are type 0, size 2, version 4, sequence 6, source
 * 10, destination 16 and helper 22.
 */
using System.Runtime.InteropServices;

namespace Remote.Protocol.Structure;

/// <summary>
/// Header of a protocol packet (not encrypted)
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct PacketHeader
{
    public ushort TypeCode;
    public ushort PacketSize;
    public ushort Version;
    public uint Sequence;
    /// <summary>
    /// Each array is marshaled inline as exactly SizeConst bytes.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] Source;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)] public byte[] Dest;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)] public byte[] Helper;

    public PacketHeader(ushort typeCode, ushort packetSize, ushort version, uint sequence, byte[] source, byte[] dest, byte[] helper)
    {
        TypeCode = typeCode;
        PacketSize = packetSize;
        Version = version;
        Sequence = sequence;
        Source = source;
        Dest = dest;
        Helper = helper;
    }

    public byte[] ToByteArray()
    {
        var result = new byte[Marshal.SizeOf<PacketHeader>()];
        // Pinning keeps the array from moving while Marshal writes into it; Free in finally
        // releases it even when marshaling throws.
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

    public static PacketHeader FromByteArray(byte[] data)
    {
        // data must hold at least 30 bytes; PacketParser passes exactly that many.
        var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
        try
        {
            return Marshal.PtrToStructure<PacketHeader>(handle.AddrOfPinnedObject());
        }
        finally
        {
            handle.Free();
        }
    }
}
