/*
 * Encodes area settings as ushort words: each AreaModel is two words, an acknowledge-button flag
 * and a zone bitmask, and AreaConfigModel writes ButtonWaitTime then every area in index order.
 * FromUshortArray reads that layout back, dropping words off the front as each area reports how
 * many it used, so the write and read orders must stay matched.
 */
namespace DAL.Models.Areas;

using DAL.Enums;
using DAL.Models.Interfaces;

public class AreaModel
{
    public bool IsAckButtonUsed { get; set; }

    /// <summary>
    /// Zones of the area: bit i is zone i
    /// </summary>
    public ushort IsZoneUsed { get; set; }

    public ushort FromUshortArray(ushort[] array)
    {
        // Only bit 0 of the first word counts; other bits are dropped, and ToUshortArray writes
        // the flag back as 0 or 1.
        IsAckButtonUsed = (array[0] & 0x01) != 0;
        IsZoneUsed = array[1];
        return 2;
    }

    public ushort[] ToUshortArray() => [Convert.ToUInt16(IsAckButtonUsed), IsZoneUsed];
}

public class AreaConfigModel : IConfiguration
{
    public ConfigType Type { get; } = ConfigType.Area;

    public AreaModel[] Area { get; set; }

    /// <summary>
    /// Time to wait for the acknowledge button, seconds
    /// </summary>
    public ushort ButtonWaitTime { get; set; }

    public int MaxNumOfZones { get; }

    public AreaConfigModel(int numOfAreas, int maxNumOfZones)
    {
        MaxNumOfZones = maxNumOfZones;
        Area = new AreaModel[numOfAreas];
        for (int i = 0; i < numOfAreas; i++)
        {
            Area[i] = new AreaModel();
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        // A short array changes nothing: 4 areas need at least 1 + 2 × 4 = 9 words.
        if (array.Length < 1 + (2 * Area.Length))
        {
            return;
        }

        ButtonWaitTime = array[0];
        array = [.. array.Skip(1)];
        for (int i = 0; i < Area.Length; i++)
        {
            var len = Area[i].FromUshortArray(array);
            array = [.. array.Skip(len)];
        }
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort> { ButtonWaitTime };
        foreach (var area in Area)
        {
            list.AddRange(area.ToUshortArray());
        }

        return list.ToArray();
    }
}
