/*
 * Holds the per-page CRC header of a firmware file and converts it to and from bytes. The layout
 * is little-endian: a 16-bit page count, then one 16-bit original CRC per page, then one 16-bit
 * encrypted CRC per page. The constructor sizes both arrays, and parsing fills those same arrays.
 */
using FirmwareFiles.Models.Enums;

namespace FirmwareFiles.Models;

public class FwDataHeaderModel
{
    public FwDataHeaderModel(ushort numOfPages)
    {
        NumOfPages = numOfPages;
        OriginalCRC16 = new ushort[numOfPages];
        EncryptedCRC16 = new ushort[numOfPages];
    }
    public ushort NumOfPages { get; set; }
    public ushort[] OriginalCRC16 { get; set; }
    public ushort[] EncryptedCRC16 { get; set; }
    /// <summary>
    /// Byte size of the header: 2 for the count plus 4 per page, so 3 pages give 2 + 12 = 14.
    /// </summary>
    public int Length => 2 + 2 * NumOfPages * 2;
    public byte[] FromByteArray(byte[] data, out FwParseResult result)
    {
        // This size check uses the page count given to the constructor, because NumOfPages is only
        // read from data after it.
        if (data.Length < Length)
        {
            result = FwParseResult.FileCorrupted;
            return data;
        }
        NumOfPages = (ushort)((data[1] << 8) | (data[0]));
        data = [.. data.Skip(2)];
        for (int i = 0; i < NumOfPages; i++)
        {
            OriginalCRC16[i] = (ushort)((data[1] << 8) | (data[0]));
            data = [.. data.Skip(2)];
        }
        for (int i = 0; i < NumOfPages; i++)
        {
            EncryptedCRC16[i] = (ushort)((data[1] << 8) | (data[0]));
            data = [.. data.Skip(2)];
        }
        result = FwParseResult.Success;
        // Returns the bytes left after the header, so the caller can go on parsing the page data.
        return data;
    }
    public byte[] ToByteArray()
    {
        byte[] result = new byte[Length];
        result[0] = (byte)(NumOfPages & 0xFF);
        result[1] = (byte)(NumOfPages >> 8);
        int pos = 2;
        for (int i = 0; i < NumOfPages; i++)
        {
            result[pos++] = (byte)(OriginalCRC16[i] & 0xFF);
            result[pos++] = (byte)(OriginalCRC16[i] >> 8);
        }
        for (int i = 0; i < NumOfPages; i++)
        {
            result[pos++] = (byte)(EncryptedCRC16[i] & 0xFF);
            result[pos++] = (byte)(EncryptedCRC16[i] >> 8);
        }
        return result;
    }
}
