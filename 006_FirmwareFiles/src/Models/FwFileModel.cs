/*
 * Validates and splits a whole firmware file into its header, firmware info header, data header,
 * fixed-size pages and trailing CRC, and reassembles it. ParseFile first checks the whole-file
 * CRC, then hands the shrinking buffer to each section's FromByteArray in turn. Each call consumes
 * its bytes and returns the rest. Each page's CRC is checked against the data header. Any check
 * that fails stops parsing with its own FwParseResult.
 */
using DAL.Models.Configuration;
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Models.Enums;

namespace FirmwareFiles.Models;

public class FwFileModel
{
    public FwFileHeaderModel Header { get; set; } = new();
    public FirmwareInfoHeaderModel FirmwareInfoHeader { get; set; } = new();
    public FwDataHeaderModel DataHeader { get; set; } = new(0);
    public byte[][] Data { get; set; } = [];
    public ushort Crc { get; set; } = 0;
    public FwParseResult ParseFile(byte[] data)
    {
        try
        {
            // This minimum covers only the two fixed headers; later shortfalls surface as
            // exceptions caught below.
            if (data.Length < FwFileHeaderModel.Length + FirmwareInfoHeaderModel.Length)
                return FwParseResult.FileCorrupted;
            // The last two bytes hold the file CRC, low byte first. The CRC is computed over
            // everything before them: for a 1000-byte file, over indices 0 to 997.
            var fileCrc16 = (ushort)((data[^1] << 8) | (data[^2]));
            var calculatedCrc16 = Features.CRC16.CalculateCrc16(data, data.Length - 2);
            if (calculatedCrc16 != fileCrc16)
                return FwParseResult.WrongCrc;
            data = Header.FromByteArray(data, out var headerResult);
            if (headerResult != FwParseResult.Success)
                return headerResult;
            data = FirmwareInfoHeader.FromByteArray(data);
            if (FirmwareInfoHeader.IsExist == false)
                return FwParseResult.FileCorrupted;
            // The page count is read from the first two bytes after the info header, low byte
            // first, and sizes DataHeader before it parses; data is not advanced here.
            var numOfPages = (ushort)((data[1] << 8) | (data[0]));
            if (numOfPages >= FwFileConstants.MaxNumOfPages)
                return FwParseResult.FileCorrupted;
            DataHeader = new(numOfPages);
            data = DataHeader.FromByteArray(data, out var dataResult);
            if (dataResult != FwParseResult.Success)
                return dataResult;
            Data = new byte[DataHeader.NumOfPages][];
            for (int i = 0; i < DataHeader.NumOfPages; i++)
            {
                Data[i] = new byte[FwFileConstants.PageSize];
                Array.Copy(data, 0, Data[i], 0, FwFileConstants.PageSize);
                data = [.. data.Skip(FwFileConstants.PageSize)];
                var crc = Features.CRC16.CalculateCrc16(Data[i], Data[i].Length);
                // Each page's CRC must match the entry with the same index in the data header's
                // EncryptedCRC16 table.
                if (crc != DataHeader.EncryptedCRC16[i])
                {
                    return FwParseResult.WrongPageCrc;
                }
            }
            // After all pages, exactly the two file CRC bytes must remain.
            if (data.Length != 2)
                return FwParseResult.FileCorrupted;
        }
        catch
        {
            // Any exception, such as reading past the end of short data, is reported as
            // FileCorrupted.
            return FwParseResult.FileCorrupted;
        }
        return FwParseResult.Success;
    }
    public byte[] ToByteArray()
    {
        var list = new List<byte>();
        list.AddRange(Header.ToByteArray());
        list.AddRange(FirmwareInfoHeader.ToByteArray());
        list.AddRange(DataHeader.ToByteArray());
        list.AddRange(Data.SelectMany(d => d));
        // BitConverter uses the machine's byte order; on little-endian hosts this matches the
        // low-byte-first order ParseFile reads.
        list.AddRange(BitConverter.GetBytes(Crc));
        return [.. list];
    }
}
