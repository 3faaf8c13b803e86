/*
 * Stores a device's MAC address, serial number and production date word, and packs them into a
 * ushort array and back, with the serial text taking a fixed byte width given at construction. The
 * layout is the six MAC bytes, then MaxSerialNumberLength serial bytes, then DateTime as a low
 * word followed by a high word. ToUshortArray and FromUshortArray must agree on this order. Two
 * helpers convert the MAC between its byte array and colon-separated hex text.
 */
namespace DAL.Models.Manufacture;

using DAL.Enums;
using DAL.Models.Interfaces;
using Features;
using System.Globalization;
using System.Text;

/// <summary>
/// Manufacture information
/// </summary>
public class ManufactureModel : IConfiguration
{
    public ManufactureModel(int maxSerialNumberLength)
    {
        Type = ConfigType.Manufacture;
        Mac = new byte[6];
        SerialNumber = string.Empty;
        MaxSerialNumberLength = maxSerialNumberLength;
        IsUpdated = false;
    }

    public ConfigType Type { get; }

    /// <summary>
    /// Mac address
    /// </summary>
    public byte[] Mac { get; set; }

    /// <summary>
    /// Serial number
    /// </summary>
    public string SerialNumber { get; set; }

    /// <summary>
    /// Date of production
    /// </summary>
    public uint DateTime { get; set; }

    public int MaxSerialNumberLength { get; }

    public bool IsUpdated { get; set; }

    public bool IsEqual(ManufactureModel other)
    {
        // Type and IsUpdated are not compared.
        return Mac.SequenceEqual(other.Mac) && SerialNumber == other.SerialNumber && DateTime == other.DateTime;
    }

    public void FromUshortArray(ushort[] array)
    {
        // Minimum length in words: with a 20-byte serial it is (6 + 20 + 4) / 2 = 15. A shorter
        // array leaves every field unchanged.
        if (array.Length < (Mac.Length + MaxSerialNumberLength + 4) / 2)
        {
            return;
        }

        // BlockCopy offsets and counts are in bytes, so the MAC fills the first three words and
        // the serial starts at byte 6.
        Buffer.BlockCopy(array, 0, Mac, 0, Mac.Length);
        var temp = new byte[MaxSerialNumberLength];
        Buffer.BlockCopy(array, Mac.Length, temp, 0, MaxSerialNumberLength);
        // Trailing NUL bytes that pad the fixed-width field are stripped from the decoded text.
        SerialNumber = Encoding.UTF8.GetString(temp).TrimEnd('\0');
        // Skips the MAC and serial words, 13 for a 20-byte serial, so the date's low and high
        // words sit at indices 0 and 1.
        array = [.. array.Skip((MaxSerialNumberLength + Mac.Length) / 2)];
        DateTime = (uint)array[0] | ((uint)array[1] << 16);
    }

    public ushort[] ToUshortArray()
    {
        var dataList = new List<ushort>();
        _ = CustomCopy.CopyByteArrayToList(ref dataList, Mac);
        _ = CustomCopy.CopyStringToList(ref dataList, SerialNumber, MaxSerialNumberLength);
        dataList.Add((ushort)(DateTime & 0xffff));
        dataList.Add((ushort)(DateTime >> 16));
        return dataList.ToArray();
    }

    public string MacAddressToString()
    {
        // Produces uppercase two-digit hex pairs joined by colons, such as 00:1A:2B:3C:4D:5E.
        return string.Join(':', Mac.Select(b => b.ToString("X2")));
    }

    public void StringToMacAddress(string macAddressString)
    {
        if (string.IsNullOrWhiteSpace(macAddressString))
        {
            Array.Fill<byte>(Mac, 0);
            return;
        }

        // Any part that is not valid hex becomes 0 rather than failing.
        var data = macAddressString.Split(':').Select(s =>
            byte.TryParse(s, NumberStyles.HexNumber, null, out byte result) ? result : (byte)0)
            .ToArray();
        if (data.Length != 6)
        {
            // Pads with zero bytes or truncates, so "AA:BB" gives AA:BB:00:00:00:00 and any parts
            // after the sixth are dropped.
            Array.Resize(ref data, 6);
        }

        Array.Copy(data, Mac, 6);
    }
}
