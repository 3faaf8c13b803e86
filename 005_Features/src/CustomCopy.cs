/*
 * Packs bytes, or a string's UTF-8 bytes fitted to a set length, into 16-bit words appended to a
 * list, low byte first.
 */
using System.Text;

// ReSharper disable ConvertToExtensionBlock


namespace Features;

public static class CustomCopy
{
    public static int CopyByteArrayToList(ref List<UInt16> dest, byte[] source)
    {
        for (int i = 0; i < source.Length; i++)
        {
            if (i % 2 == 0)
            {
                dest.Add(source[i]);
            }
            else
            {
                // Odd bytes fill the high half of the word added one step earlier, so 0x34, 0x12
                // give 0x1234.
                dest[^1] |= (ushort)(source[i] << 8);
            }
        }

        // The count includes any words already in dest.
        return dest.Count;
    }

    public static int CopyStringToList(ref List<UInt16> dest, string source, int requiredArrayLen)
    {
        byte[] tempArray = Encoding.UTF8.GetBytes(source);

        if (tempArray.Length > requiredArrayLen)
        {
            // Truncation counts bytes, not characters.
            tempArray = tempArray
                .Take(requiredArrayLen)
                .ToArray();
        }
        else if (tempArray.Length < requiredArrayLen)
        {
            // Short input is padded with zero bytes.
            Array.Resize(ref tempArray, requiredArrayLen);
        }

        return CopyByteArrayToList(ref dest, tempArray);
    }
    
}
