namespace Features;

public static class CRC16
{
    /// <summary>
    /// CRC-16 (polynomial 0xA001 reflected, initial value 0xFFFF) of the first <paramref name="length"/> bytes
    /// </summary>
    public static ushort CalculateCrc16(byte[] data, long length)
    {
        ushort crc = 0xFFFF;
        for (long i = 0; i < length; i++)
        {
            crc ^= data[i];
            for (int bit = 0; bit < 8; bit++)
            {
                crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
        }

        return crc;
    }
}
