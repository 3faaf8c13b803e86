/*
 * Builds one outgoing request packet from a list of parameters. The packet is a plain header, then
 * an encrypted body, then a two-byte CRC16 over everything before it. The body is a two-byte mark
 * followed by each serialized parameter. Each Build call advances Sequence and draws a fresh
 * 8-byte helper. The helper travels in the header and also keys the body encryption through the
 * injected IPacketCrypto.
 */
using Features;
using Remote.Protocol.Interfaces;
using Remote.Protocol.Structure;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace Remote.Protocol
{
    public class PacketBuilder : IPacketBuilder
    {
        public uint Sequence { get; private set; }
        private readonly IPacketCrypto _crypto;

        public PacketBuilder(IPacketCrypto crypto)
        {
            Sequence = 0;
            _crypto = crypto;
        }

        public byte[] Build(ParameterStruct[] parameters)
        {
            // Incremented before use, so the first packet carries sequence 1; being a uint it
            // wraps after its maximum.
            Sequence++;
            // Fixed part: header, two-byte decryption mark and two-byte CRC; the body starts with
            // just the mark's 2 bytes. Sums are ushort, so totals above 65535 wrap.
            ushort fullPacketSize = (ushort)(Marshal.SizeOf<PacketHeader>() + 2 + 2);
            ushort encryptedPacketSize = 2;

            // Parameters size calculation.
            foreach (var item in parameters)
            {
                // Each parameter costs 4 bytes plus 2 per data word, so 3 words give 10 bytes.
                // This must equal ParameterStruct.ToByteArray's length or the copies below will
                // not line up.
                ushort curParamSize = 4; // Parameter code + Parameter size.
                if (item.data != null)
                {
                    curParamSize += (ushort)(item.data.Length * 2);
                }
                fullPacketSize += curParamSize;
                encryptedPacketSize += curParamSize;
            }

            // Full packet creation.
            byte[] packet = new byte[fullPacketSize];

            PacketHeader header = new(
                typeCode: PacketConstants.START_OF_PACKET_REQUEST_CODE,
                packetSize: fullPacketSize,
                version: PacketConstants.PROTOCOL_VERSION,
                sequence: Sequence,
                source: MacAddress.GetCurrentPcMacAddress(),
                dest: [0xff, 0xff, 0xff, 0xff, 0xff, 0xff],
                helper: RandomNumberGenerator.GetBytes(8)
            );

            var headerArray = header.ToByteArray();
            headerArray.CopyTo(packet, 0);

            // Encrypted data creation.
            byte[] dataArray = new byte[encryptedPacketSize];
            // The mark is written low byte first.
            dataArray[0] = (byte)(PacketConstants.DECRYPTION_MARK & 0xff);
            dataArray[1] = (byte)(PacketConstants.DECRYPTION_MARK >> 8);

            int idx = 2;
            foreach (ParameterStruct param in parameters)
            {
                var paramArray = param.ToByteArray(); 
                paramArray.CopyTo(dataArray, idx);
                idx += paramArray.Length;
            }

            // Encrypt returns an array of the same length, so it fills the gap between the header
            // and the CRC.
            var encryptedArray = _crypto.Encrypt(dataArray, header.Helper);
            encryptedArray.CopyTo(packet, headerArray.Length);

            // CRC16 calculation.
            ushort crc16 = CRC16.CalculateCrc16(packet, fullPacketSize - 2);
            // The CRC covers every byte except its own two and is stored low byte first.
            packet[^2] = (byte)(crc16 & 0xff);
            packet[^1] = (byte)((crc16 >> 8) & 0xff);
            return packet;
        }
    }
}
