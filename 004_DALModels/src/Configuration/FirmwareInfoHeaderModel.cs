/*
 * Reads and writes the 108-byte firmware header: four ushort version and page fields in host byte
 * order, then a 40-byte name and a 60-byte build date, both UTF-8 padded with zero bytes.
 * FromByteArray returns the bytes after the header so a caller can parse what follows, and sets
 * IsExist to report whether a header was there.
 */
using System.Text;

namespace DAL.Models.Configuration;

/// <summary>
/// Firmware information: in a firmware file and read from the device beside the bootloader information
/// </summary>
public class FirmwareInfoHeaderModel
{
    public static int Length => 8 + 40 + 60;

    public bool IsExist { get; set; } = false;
    public ushort MajorVersion { get; set; }
    public ushort MinorVersion { get; set; }
    public ushort PatchVersion { get; set; }
    public ushort NumberOfPages { get; set; }
    public string FirmwareName { get; set; } = string.Empty;
    public string BuildDate { get; set; } = string.Empty;

    public string GetVersion()
    {
        return $"{MajorVersion}.{MinorVersion}.{PatchVersion}";
    }

    public byte[] FromByteArray(byte[] data)
    {
        // Too few bytes: the header counts as absent and the input is returned whole, while the
        // other fields keep their old values.
        if (data.Length < Length)
        {
            IsExist = false;
            return data;
        }

        MajorVersion = BitConverter.ToUInt16(data, 0);
        MinorVersion = BitConverter.ToUInt16(data, 2);
        PatchVersion = BitConverter.ToUInt16(data, 4);
        NumberOfPages = BitConverter.ToUInt16(data, 6);
        FirmwareName = Encoding.UTF8.GetString(data, 8, 40).TrimEnd('\0');
        BuildDate = Encoding.UTF8.GetString(data, 48, 60).TrimEnd('\0');
        IsExist = true;
        return data[Length..];
    }

    public byte[] ToByteArray()
    {
        var result = new byte[Length];
        BitConverter.GetBytes(MajorVersion).CopyTo(result, 0);
        BitConverter.GetBytes(MinorVersion).CopyTo(result, 2);
        BitConverter.GetBytes(PatchVersion).CopyTo(result, 4);
        BitConverter.GetBytes(NumberOfPages).CopyTo(result, 6);
        var name = Encoding.UTF8.GetBytes(FirmwareName);
        // Texts past 40 or 60 bytes are cut, possibly mid-character; shorter ones leave the zeros
        // that TrimEnd strips on reading.
        Array.Copy(name, 0, result, 8, Math.Min(name.Length, 40));
        var date = Encoding.UTF8.GetBytes(BuildDate);
        Array.Copy(date, 0, result, 48, Math.Min(date.Length, 60));
        return result;
    }
}
