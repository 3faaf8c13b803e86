/*
 * Decodes a bootloader description from a ushort block: three version words, then a 20-word name
 * and a 30-word build date, each NUL-padded UTF-8. GetVersion joins the three numbers with dots.
 */
using System;
using System.Linq;
using System.Text;

namespace DAL.Models.Configuration;

public class BootloaderInfoModel
{
    public bool IsExist { get; set; } = false;
    public ushort MajorVersion { get; set; }
    public ushort MinorVersion { get; set; }
    public ushort PatchVersion { get; set; }

    public string BootloaderName { get; set; } = string.Empty;

    public string GetVersion()
    {
        return $"{MajorVersion}.{MinorVersion}.{PatchVersion}";
    }

    public string BuildDate { get; set; } = string.Empty;

    public ushort[] FromUshortArray(ushort[] data)
    {
        // Shorter input is returned unchanged and no field is set.
        if (data.Length < 53)
        {
            return data;
        }

        MajorVersion = data[0];
        MinorVersion = data[1];
        PatchVersion = data[2];
        data = [.. data.Skip(3)];

        var bytes = new byte[data.Length * 2];
        Buffer.BlockCopy(data, 0, bytes, 0, bytes.Length);
        BootloaderName = Encoding.UTF8.GetString(bytes, 0, 40).TrimEnd('\0');
		BuildDate = Encoding.UTF8.GetString(bytes, 40, 60).TrimEnd('\0');
        IsExist = true;

        // 53 words are consumed in all. For example, 60 input words leave 57 after the version
        // words, and 7 are returned.
        return [.. data.Skip(50)];
    }
}
