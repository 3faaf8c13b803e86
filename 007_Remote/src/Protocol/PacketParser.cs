/*
 * Finds answer packets in the byte queue a driver has filled and turns one into parameters.
 * IsPacketExist drops bytes until the queue starts with the answer start code and a plausible
 * header, then reports whether the whole packet has arrived. Parse takes that packet off the queue
 * and checks its CRC. It then decrypts the data, compares the sequence with the builder's last
 * packet, and splits the data into parameters.
 */
using Features;
using Remote.Protocol.Enums;
using Remote.Protocol.Interfaces;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using System.Runtime.InteropServices;

namespace Remote.Protocol;

/// <summary>
/// Finds the device's answer packets in the incoming bytes and reads their parameters
/// </summary>
public class PacketParser(IPacketCrypto crypto, IPacketBuilder builder) : IPacketParser
{
    /// <summary>
    /// With Pack = 1 the header is 2+2+2+4+6+6+8 = 30 bytes.
    /// </summary>
    private static readonly int HeaderSize = Marshal.SizeOf<PacketHeader>();

    public bool IsPacketExist(Queue<byte> input, out PacketHeader header)
    {
        header = default;
        while (input.Count >= 2)
        {
            var start = input.Take(2).ToArray();
            // Bytes before the start code are dropped one at a time.
            if (BitConverter.ToUInt16(start, 0) != PacketConstants.START_OF_PACKET_ANSWER_CODE)
            {
                input.Dequeue();
                continue;
            }

            if (input.Count < HeaderSize)
            {
                return false;
            }

            header = PacketHeader.FromByteArray(input.Take(HeaderSize).ToArray());
            // A size over the maximum, or below the header plus four bytes, marks a false start;
            // dropping one byte restarts the search after it.
            if (header.PacketSize > PacketConstants.MAX_PACKET_SIZE || header.PacketSize < HeaderSize + 4)
            {
                input.Dequeue();
                continue;
            }

            // A valid packet stays in the queue for Parse to take.
            return input.Count >= header.PacketSize;
        }

        return false;
    }

    public RequestResult Parse(Queue<byte> input, out ParameterStruct[] parameters)
    {
        parameters = [];
        if (!IsPacketExist(input, out var header))
        {
            return RequestResult.NoResponseFound;
        }

        var packet = new byte[header.PacketSize];
        for (int i = 0; i < packet.Length; i++)
        {
            packet[i] = input.Dequeue();
        }

        // The last two bytes hold the CRC, low byte first, computed over every byte before them.
        var crc = (ushort)(packet[^2] | (packet[^1] << 8));
        if (crc != CRC16.CalculateCrc16(packet, packet.Length - 2))
        {
            return RequestResult.CRC_Mismatch;
        }

        var data = crypto.Decrypt(packet[HeaderSize..^2], header.Helper);
        if (crypto.IsEncrypted(data))
        {
            return RequestResult.DecryptionFailure;
        }

        if (header.Sequence != builder.Sequence)
        {
            return RequestResult.WrongSequence;
        }

        parameters = SplitParameters(data[2..]);
        return RequestResult.Success;
    }

    /// <summary>
    /// Splits decrypted packet data (after the decryption mark) into parameters: code, size in bytes, data
    /// </summary>
    public static ParameterStruct[] SplitParameters(byte[] data)
    {
        var result = new List<ParameterStruct>();
        int pos = 0;
        while (pos + 4 <= data.Length)
        {
            // Each entry starts with a 4-byte head of code and then size in bytes; for example 01
            // 00 04 00 followed by four data bytes gives Ping with two words.
            var code = (Parameters)BitConverter.ToUInt16(data, pos);
            var size = BitConverter.ToUInt16(data, pos + 2);
            pos += 4;
            // A size reaching past the end stops the split and keeps the parameters before it;
            // fewer than four leftover bytes are ignored as well.
            if (pos + size > data.Length)
            {
                break;
            }

            result.Add(new ParameterStruct { parameter = code, data = ParameterStruct.ByteArrayToUShortArray(data[pos..(pos + size)]) });
            pos += size;
        }

        return [.. result];
    }
}
