/*
 * Holds a four-byte Dallas crypto buffer and two 22-byte password buffers, and copies them raw
 * between byte arrays and a ushort array. The layout is the crypto buffer, then the main password,
 * then the reserve password, with no separators.
 */
namespace DAL.Models.Security;

using DAL.Enums;
using DAL.Models.Interfaces;
using Features;

public class SecurityModel : IConfiguration
{
    public static int PasswordMaxSize { get; } = 22;
    public static int DallasCryptoBufMaxSize { get; } = 4;

    public ConfigType Type { get; } = ConfigType.Security;

    public byte[] DallasCryptoBuf { get; set; } = new byte[DallasCryptoBufMaxSize];

    public byte[] MainPassword { get; set; } = new byte[PasswordMaxSize];

    public byte[] ReservePassword { get; set; } = new byte[PasswordMaxSize];

    public void FromUshortArray(ushort[] array)
    {
        // With the default sizes this needs (4 + 22 + 22) / 2 = 24 words. Shorter input leaves all
        // buffers unchanged.
        if (array.Length < (DallasCryptoBuf.Length + MainPassword.Length + ReservePassword.Length) / 2)
        {
            return;
        }

        // Offsets are in bytes, using each array's current length: crypto at 0 to 3, main at 4 to
        // 25, reserve at 26 to 47.
        System.Buffer.BlockCopy(array, 0, DallasCryptoBuf, 0, DallasCryptoBuf.Length);
        System.Buffer.BlockCopy(array, DallasCryptoBuf.Length, MainPassword, 0, MainPassword.Length);
        System.Buffer.BlockCopy(array, DallasCryptoBuf.Length + MainPassword.Length, ReservePassword, 0, ReservePassword.Length);
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        _ = CustomCopy.CopyByteArrayToList(ref list, DallasCryptoBuf);
        _ = CustomCopy.CopyByteArrayToList(ref list, MainPassword);
        _ = CustomCopy.CopyByteArrayToList(ref list, ReservePassword);
        return list.ToArray();
    }
}
