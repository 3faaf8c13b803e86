/*
 * Decodes one GSM module's status: a 17-word header of flags, status, SIM index, signal, local IP
 * and revision text, then one block per SIM. The SIM array is sized at construction, which also
 * fixes Length, the step GsmInfoModel uses to reach the next module.
 */
using DAL.Enums;

namespace DAL.Models.StatusAndInfo.Gsm;

public class GsmModuleInfoModel
{
    public const int RevisionLength = 20;
    /// <summary>
    /// Seven fixed words plus the 20-byte revision at two bytes a word: 7 + 10 = 17.
    /// </summary>
    public const int HeaderLength = 7 + (RevisionLength / 2);

    public bool IsUsed { get; set; }
    public bool IsForPcn { get; set; }
    public GsmModuleStatus Status { get; set; }
    public ushort CurrentSimIndex { get; set; }
    public ushort SignalStrengthRaw { get; set; }
    public ushort SignalStrengthPercent { get; set; }
    public byte[] LocalIp { get; } = new byte[4];
    public string Revision { get; set; } = string.Empty;
    public GsmSimInfoModel[] Sim { get; }

    /// <summary>
    /// Words of the module with its SIM cards
    /// </summary>
    public int Length => HeaderLength + (Sim.Length * GsmSimInfoModel.Length);

    public GsmModuleInfoModel(int numOfSims)
    {
        Sim = new GsmSimInfoModel[numOfSims];
        for (int i = 0; i < Sim.Length; i++)
        {
            Sim[i] = new GsmSimInfoModel();
        }
    }

    /// <summary>[flags (0 IsUsed, 1 IsForPcn), status, CurrentSimIndex, signal raw, signal %, LocalIp 2 words, Revision UTF-8 20 bytes, SIM cards 3 words each]</summary>
    public void FromUshortArray(ushort[] data)
    {
        // Fewer than 17 words changes nothing; the header alone is enough to set the module fields
        // even if no SIM fits.
        if (data.Length < HeaderLength)
        {
            return;
        }

        IsUsed = StatusWords.Bit(data[0], 0);
        IsForPcn = StatusWords.Bit(data[0], 1);
        Status = (GsmModuleStatus)data[1];
        CurrentSimIndex = data[2];
        SignalStrengthRaw = data[3];
        SignalStrengthPercent = data[4];
        StatusWords.Bytes(data, 5, LocalIp.Length).CopyTo(LocalIp, 0);
        Revision = StatusWords.Text(data, 7, RevisionLength);

        for (int i = 0; i < Sim.Length; i++)
        {
            var offset = HeaderLength + (i * GsmSimInfoModel.Length);
            // SIMs whose words are missing keep their old values; e.g. 2 SIMs of 3 words need 17 +
            // 6 = 23 words.
            if (offset + GsmSimInfoModel.Length > data.Length)
            {
                break;
            }

            Sim[i].FromUshortArray(data[offset..]);
        }
    }
}
