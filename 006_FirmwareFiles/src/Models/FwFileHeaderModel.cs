/*
 * Reads and writes the fixed 108-byte header at the start of a firmware file: a file mark, a
 * version number and a 100-byte creation date-time field. FromByteArray fills the fields from the
 * front of a buffer and returns the bytes after the header, so the caller can parse the next
 * section. ToByteArray writes the same layout back out.
 */
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Models.Enums;
using System.Text;

namespace FirmwareFiles.Models;

public class FwFileHeaderModel
{
    public int FwFileMark { get; set; } = FwFileConstants.FileMark;
    public int FileVersion { get; set; } = 1;
    public byte[] CreationDateTime { get; set; } = new byte[100];
    /// <summary>
    /// 108 bytes: 4 for the mark, 4 for the version and 100 for the date-time field.
    /// </summary>
    public static int Length => 4 + 4 + 100;
    /// <summary>
    /// Trailing NUL padding is dropped, so a short string in the fixed 100-byte field reads back
    /// without zeros.
    /// </summary>
    public string GetCreationDateTime()
        => Encoding.UTF8.GetString(CreationDateTime).TrimEnd('\0');
    /// <summary>
    /// On failure the input is returned unchanged. The mark is checked before the full length, so
    /// short input with the wrong mark gives WrongFile, while a correct mark with fewer than 108
    /// bytes gives FileCorrupted.
    /// </summary>
    public byte[] FromByteArray(byte[] data, out FwParseResult result)
    {
        if (data.Length < 4)
        {
            result = FwParseResult.WrongFile;
            return data;
        }
        // Little-endian: the bytes 01 02 03 04 give 0x04030201.
        FwFileMark = (data[3] << 24) | (data[2] << 16) | (data[1] << 8) | data[0];
        if (FwFileMark != FwFileConstants.FileMark)
        {
            result = FwParseResult.WrongFile;
            return data;
        }
        if (data.Length < Length) 
        {
            result = FwParseResult.FileCorrupted;
            return data;
        }
        FileVersion = (data[7] << 24) | (data[6] << 16) | (data[5] << 8) | data[4];
        data = [.. data.Skip(8)];
        for (int i = 0; i < CreationDateTime.Length; i++)
            CreationDateTime[i] = data[i];
        data = [.. data.Skip(CreationDateTime.Length)];
        result = FwParseResult.Success;
        return data;
    }
    public byte[] ToByteArray()
    {
        byte[] result = new byte[Length];
        // Bytes are written least significant first, mirroring FromByteArray, so a round trip
        // reproduces the same mark and version.
        result[3] = (byte)((FwFileMark >> 24) & 0xFF);
        result[2] = (byte)((FwFileMark >> 16) & 0xFF);
        result[1] = (byte)((FwFileMark >> 8) & 0xFF);
        result[0] = (byte)((FwFileMark >> 0) & 0xFF);

        result[7] = (byte)((FileVersion >> 24) & 0xFF);
        result[6] = (byte)((FileVersion >> 16) & 0xFF);
        result[5] = (byte)((FileVersion >> 8) & 0xFF);
        result[4] = (byte)((FileVersion >> 0) & 0xFF);
        for (int i = 0; i < CreationDateTime.Length; i++)
            result[i + 8] = CreationDateTime[i];
        return result;
    }
}
