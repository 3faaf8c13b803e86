/*
 * Holds each zone's settings as four words (type, reaction time, enter time, exit time) and
 * converts a whole zone table to and from a flat word array in zone order. ZoneConfigModel creates
 * every zone with a 300 ms reaction time. It then reads the zones in turn, each taking its four
 * words and passing the rest on to the next.
 */
namespace DAL.Models.Zones;

using DAL.Enums;
using DAL.Models.Interfaces;

public class ZoneModel
{
    public ZoneModel(ushort reactionTimeMs)
    {
        ReactionTimeMs = reactionTimeMs;
    }

    public ZoneType Type { get; set; }

    public ushort ReactionTimeMs { get; set; }

    public ushort TimeToEnterSec { get; set; }

    public ushort TimeToExitSec { get; set; }

    public ushort FromUshortArray(ushort[] array)
    {
        // Only the low byte of the word becomes the type; ToUshortArray writes it back the same
        // way.
        Type = (ZoneType)(byte)array[0];
        ReactionTimeMs = array[1];
        TimeToEnterSec = array[2];
        TimeToExitSec = array[3];
        return 4;
    }

    public ushort[] ToUshortArray() => [(byte)Type, ReactionTimeMs, TimeToEnterSec, TimeToExitSec];
}

public class ZoneConfigModel : IConfiguration
{
    public static ushort DefaultReactionTimeMs { get; } = 300;

    public ConfigType Type { get; } = ConfigType.Zone;

    public ZoneModel[] Zones { get; set; }

    public ZoneConfigModel(int numOfZones)
    {
        Zones = new ZoneModel[numOfZones];
        for (int i = 0; i < numOfZones; i++)
        {
            Zones[i] = new ZoneModel(DefaultReactionTimeMs);
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        // An array shorter than four words per zone changes no zone; three zones, for example,
        // need 12 words.
        if (array.Length < 4 * Zones.Length)
        {
            return;
        }

        for (int i = 0; i < Zones.Length; i++)
        {
            var len = Zones[i].FromUshortArray(array);
            // Drops the words this zone read, so the next zone starts again at index 0.
            array = [.. array.Skip(len)];
        }
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        foreach (var zone in Zones)
        {
            list.AddRange(zone.ToUshortArray());
        }

        return list.ToArray();
    }
}
