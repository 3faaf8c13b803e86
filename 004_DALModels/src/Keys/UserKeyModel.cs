/*
 * Pairs a Dallas key with an area mask word, six words per key, and serializes an array of such
 * keys back to back. The mask is forced to zero whenever the key is absent.
 */
namespace DAL.Models.Keys;

using DAL.Enums;
using DAL.Models.Interfaces;
using System;
using System.Linq;

public class UserKeyModel
{
    public DallasKeyModel Dallas { get; set; } = new();

    public ushort AreaMask { get; set; }

    public ushort FromUshortArray(ushort[] array)
    {
        var len = Dallas.FromUshortArray(array);
        AreaMask = array[len];

        // An absent key was already reset to all 0xFF by the Dallas read, which still fails the
        // presence test, so the mask read from the array is dropped.
        if (!DallasKeyModel.IsKeyExist(Dallas.KeyCode[0]))
        {
            AreaMask = 0;
        }
        
        return (ushort)(len + 1);
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        list.AddRange(Dallas.ToUshortArray());

        if (!DallasKeyModel.IsKeyExist(Dallas.KeyCode[0]))
        {
            AreaMask = 0;
        }
        
        list.Add(AreaMask);
        return list.ToArray();
    }
}

public class UserKeyConfigModel : IConfiguration
{
    public UserKeyModel[] Keys { get; set; }

    public ConfigType Type { get; } = ConfigType.UserKey;

    public UserKeyConfigModel(int numOfKeys)
    {
        Keys = new UserKeyModel[numOfKeys];
        for (int i = 0; i < numOfKeys; i++)
        {
            Keys[i] = new UserKeyModel();
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        for (int i = 0; i < Keys.Length; i++)
        {
            // Each key consumes six words from the front, so three keys need at least eighteen
            // words.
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
