/*
 * Converts one journal record to and from four ushort words: a code, an extra word and a 32-bit
 * time split low word first. Arrays shorter than four leave the fields unchanged.
 */
using DAL.Enums;
using System;

namespace DAL.Models.Journal;

/// <summary>
/// Single journal message item
/// </summary>
public class JournalMessageModel
{
    public JournalCode Code { get; set; } = JournalCode.CodeNone;

    public ushort Expanded { get; set; } = 0;

    public UInt32 DateTime { get; set; } = 0;

    public void FromUshortArray(ushort[] array)
    {
        if (array.Length < 4)
        {
            return;
        }

        Code = (JournalCode)array[0];
        Expanded = array[1];
        // For example, words 0x5678 and 0x1234 give 0x12345678.
        DateTime = (uint)array[2] | ((uint)array[3] << 16);
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        list.Add((ushort)Code);
        list.Add(Expanded);
        list.Add((ushort)DateTime);
        list.Add((ushort)(DateTime >> 16));
        return list.ToArray();
    }
}
