/*
 * Holds a number of keys fixed at construction and serializes them back to back, five words each.
 * Reading advances through the array by the length each key reports, so a key's position depends
 * on all the keys before it.
 */
namespace DAL.Models.Keys;

using DAL.Enums;
using DAL.Models.Interfaces;
using System;
using System.Linq;

public class PoliceKeyConfigModel : IConfiguration
{
    public DallasKeyModel[] Keys { get; set; }

    public ConfigType Type { get; } = ConfigType.PoliceKey;

    public PoliceKeyConfigModel(int numOfKeys)
    {
        Keys = new DallasKeyModel[numOfKeys];
        for (int i = 0; i < numOfKeys; i++)
        {
            Keys[i] = new DallasKeyModel();
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        for (int i = 0; i < Keys.Length; i++)
        {
            var len = Keys[i].FromUshortArray(array);
            array = array.Skip(len).ToArray();
        }
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        foreach (var model in Keys)
        {
            list.AddRange(model.ToUshortArray());
        }

        return list.ToArray();
    }
}
