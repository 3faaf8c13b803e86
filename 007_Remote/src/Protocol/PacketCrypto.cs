/*
 * Reversible byte-wise transform keyed by the 8-byte helper that PacketBuilder puts in each
 * header, plus a check for a body that still starts with the plain mark. Encrypt and Decrypt must
 * get the same helper. Each output byte depends on the previous plaintext byte, so bytes are
 * processed in order from the start.
 */
namespace Remote.Protocol
{
    public class PacketCrypto : Interfaces.IPacketCrypto
    {
        public byte[] Encrypt(byte[] data, byte[] helper)
        {
            if (data == null || helper == null || helper.Length < 8)
                throw new ArgumentException("Invalid data or helper array.");

            byte[] outputData = new byte[data.Length];
            // Helper bytes 2, 3, 5 and 7 are fixed per-byte keys. Byte 4 seeds position 0, and
            // bytes 1 and 6 mix the previous plaintext byte at even and odd positions; byte 0 is
            // unused.
            byte[] hArray = [helper[2], helper[3], helper[5], helper[7]];

            for (int i = 0; i < data.Length; i++)
            {
                byte tmp;
                if (i == 0)
                    tmp = helper[4];
                else if (i % 2 == 0)
                    tmp = (byte)(data[i - 1] ^ helper[1]);
                else
                    tmp = (byte)(data[i - 1] ^ helper[6]);

                outputData[i] = (byte)(data[i] ^ hArray[0] ^ tmp);
                outputData[i] = (byte)(outputData[i] + hArray[1]);
                outputData[i] = (byte)(outputData[i] ^ hArray[2]);
                outputData[i] = (byte)(outputData[i] - hArray[3]);
            }
            return outputData;
        }
        public byte[] Decrypt(byte[] data, byte[] helper)
        {
            if (data == null || helper == null || helper.Length < 8)
                throw new ArgumentException("Invalid data or helper array.");

            byte[] outputData = new byte[data.Length];
            byte[] hArray = [helper[2], helper[3], helper[5], helper[7]];

            for (int i = 0; i < data.Length; i++)
            {
                byte tmp;
                if (i == 0)
                    tmp = helper[4];
                else if (i % 2 == 0)
                    tmp = (byte)(outputData[i - 1] ^ helper[1]);
                else
                    tmp = (byte)(outputData[i - 1] ^ helper[6]);

                // Reverses Encrypt's four steps in opposite order. tmp uses the plaintext already
                // recovered in outputData, matching the data[i - 1] Encrypt used.
                outputData[i] = (byte)(data[i] + hArray[3]);
                outputData[i] = (byte)(outputData[i] ^ hArray[2]);
                outputData[i] = (byte)(outputData[i] - hArray[1]);
                outputData[i] = (byte)(outputData[i] ^ tmp ^ hArray[0]);
            }
            return outputData;
        }

        public bool IsEncrypted(byte[] data)
        {
            if (data == null || data.Length < 2)
                return false;
            // BitConverter uses host byte order; on a little-endian host this matches the
            // low-byte-first mark Build writes.
            var typeCode = BitConverter.ToUInt16(data, 0);
            return typeCode != Structure.PacketConstants.DECRYPTION_MARK;
        }
    }
}
