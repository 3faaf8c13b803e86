/*
 * Keeps the state of one SIM card, decoded from three status words. FromUshortArray sets every
 * property at once from the first three words.
 */
using DAL.Enums;

namespace DAL.Models.StatusAndInfo.Gsm;

public class GsmSimInfoModel
{
    public const int Length = 3;

    public bool IsUsed { get; set; }
    public bool IsForPcn { get; set; }
    public bool IsSocketsUsed { get; set; }
    public bool IsCommunicationError { get; set; }
    public bool IsModuleInitError { get; set; }
    public GsmSimStatus Status { get; set; }
    public ushort AuthType { get; set; }

    /// <summary>[flags (0 IsUsed, 1 IsForPcn, 2 IsSocketsUsed, 3 IsCommunicationError, 4 IsModuleInitError), status, AuthType]</summary>
    public void FromUshortArray(ushort[] data)
    {
        // A shorter array leaves all properties unchanged and raises no error; words after the
        // third are ignored.
        if (data.Length < Length)
        {
            return;
        }

        // For example, a first word of 0x0011 sets IsUsed and IsModuleInitError and clears the
        // other three flags.
        IsUsed = StatusWords.Bit(data[0], 0);
        IsForPcn = StatusWords.Bit(data[0], 1);
        IsSocketsUsed = StatusWords.Bit(data[0], 2);
        IsCommunicationError = StatusWords.Bit(data[0], 3);
        IsModuleInitError = StatusWords.Bit(data[0], 4);
        Status = (GsmSimStatus)data[1];
        AuthType = data[2];
    }
}
