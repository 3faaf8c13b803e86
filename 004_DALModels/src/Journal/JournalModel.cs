using System;
using System.Collections.Generic;

namespace DAL.Models.Journal;

/// <summary>
/// Journal
/// <item> the oldest message is in 'Tail' pointer.</item>
/// <item> the newest message is in 'Front' pointer.</item>
/// <item> 'MaxNum' is maximal doable number of messages.</item>
/// <item> 'NumOfMessages' is number of messages, currently stored in Journal.</item>
/// </summary>
public class JournalModel
{
    public int OneMessageUshortLength { get; } = 4;

    public int MaxMessagesInRequest { get; } = 50;

    public UInt32 MaxNumOfMessages { get; set; } = 0;

    public UInt32 NumOfMessages { get; set; } = 0;

    public UInt32 Front { get; set; } = 0;

    public UInt32 Tail { get; set; } = 0;

    public List<JournalMessageModel> Messages { get; set; } = [];

    public void HeadFromUshortArray(ushort[] data)
    {
        if (data.Length < 8)
        {
            return;
        }

        MaxNumOfMessages = (uint)data[0] | ((uint)data[1] << 16);
        NumOfMessages = (uint)data[2] | ((uint)data[3] << 16);
        Front = (uint)data[4] | ((uint)data[5] << 16);
        Tail = (uint)data[6] | ((uint)data[7] << 16);
    }

    public void AddMessages(ushort[] data)
    {
        while (!(data.Length < OneMessageUshortLength))
        {
            var message = new JournalMessageModel();
            message.FromUshortArray(data[..OneMessageUshortLength]);
            Messages.Add(message);
            data = data[OneMessageUshortLength..];
        }
    }
}
