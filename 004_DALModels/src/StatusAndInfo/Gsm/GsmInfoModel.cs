/*
 * Decodes GSM status: a flags word, then each module's block in turn, where a block's size depends
 * on its SIM count, so the offset advances by each module's own Length.
 */
namespace DAL.Models.StatusAndInfo.Gsm;

public class GsmInfoModel
{
    public bool IsUsed { get; set; }
    public bool IsPcnMode { get; set; }
    public GsmModuleInfoModel[] GsmModuleInfo { get; }

    public GsmInfoModel(int numOfModules, int numOfSimPerModule)
    {
        GsmModuleInfo = new GsmModuleInfoModel[numOfModules];
        for (int i = 0; i < GsmModuleInfo.Length; i++)
        {
            GsmModuleInfo[i] = new GsmModuleInfoModel(numOfSimPerModule);
        }
    }

    /// <summary>[flags (0 IsUsed, 1 IsPcnMode), modules (GsmModuleInfoModel) one after another]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < 1)
        {
            return;
        }

        IsUsed = StatusWords.Bit(data[0], 0);
        IsPcnMode = StatusWords.Bit(data[0], 1);

        var offset = 1;
        foreach (var module in GsmModuleInfo)
        {
            // Stops once the words run out; a module given a partial block reads what its own
            // checks allow.
            if (offset >= data.Length)
            {
                break;
            }

            module.FromUshortArray(data[offset..]);
            offset += module.Length;
        }
    }
}
