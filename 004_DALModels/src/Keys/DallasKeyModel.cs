/*
 * Holds an 8-byte key code and a reserve word, five ushort words in all, and converts the code to
 * and from space-separated hex. A first byte of 1 or 51 marks a present key. Reading or writing
 * any other code resets it to all 0xFF bytes with reserve 0xFFFF, and its text form is empty.
 */
namespace DAL.Models.Keys;

using Features;
using System;
using System.Globalization;
using System.Linq;

public class DallasKeyModel
{
    public byte[] KeyCode { get; set; } = new byte[8];
    public ushort Reserve { get; set; }

    public static bool IsKeyExist(byte start)
    {
        return start == 1 || start == 51;
    }

    public string KeyCodeToString()
    {
        if (!IsKeyExist(KeyCode[0]))
        {
            return string.Empty;
        }

        return string.Join(' ', KeyCode.Select(b =>
            b.ToString("X2")));
    }

    public void StringToKeyCode(string keyCodeString)
    {
        if (string.IsNullOrWhiteSpace(keyCodeString))
        {
            Array.Fill<byte>(KeyCode, 0);
            return;
        }

        // Tokens that fail hex parsing become 0, and the result is padded with zeros or cut to
        // eight bytes, so "1 2A" gives 01 2A 00 00 00 00 00 00.
        var data = keyCodeString.Split(' ').Select(s =>
            byte.TryParse(s, NumberStyles.HexNumber, null, out byte result) ? result : (byte)0)
            .ToArray();
        if (data.Length != 8)
        {
            Array.Resize(ref data, 8);
        }

        Array.Copy(data, KeyCode, 8);
    }

    public ushort FromUshortArray(ushort[] array)
    {
        // Bytes are copied in host order, so on little-endian machines KeyCode[0] is the low byte
        // of the first word; Reserve is the fifth word.
        Buffer.BlockCopy(array, 0, KeyCode, 0, KeyCode.Length);
        Reserve = array[KeyCode.Length / 2];
        if (!IsKeyExist(KeyCode[0]))
        {
            SetDefaultKey();
        }

        return (ushort)((KeyCode.Length / 2) + 1);
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        if (!IsKeyExist(KeyCode[0]))
        {
            SetDefaultKey();
        }

        CustomCopy.CopyByteArrayToList(ref list, KeyCode);
        list.Add(Reserve);
        return list.ToArray();
    }

    private void SetDefaultKey()
    {
        for (int i = 0; i < KeyCode.Length; ++i)
        {
            KeyCode[i] = 0xFF;
        }

        Reserve = 0xFFFF;
    }
}
