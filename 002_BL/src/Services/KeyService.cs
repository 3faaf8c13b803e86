/*
 * Manages user, police and monter key tables and the security settings taken from the device
 * context. It also converts key codes between space-separated hex text and byte arrays.
 * LoadFromContext gives each key a 1-based Id. UpdateContext relies on those Ids to write each key
 * back to the same slot. GetTouchMemorySettings combines the mode flags with the crypto buffer
 * mapped from the security settings.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;
using Remote.Protocol.Structure;

namespace BL.Services;

public class KeyService : IKeyService, IContextItem
{
    private readonly IDeviceContext _context;
    
    public bool IsInitMode { get; set; } = false;
    public bool IsNoReactionMode { get; set; } = false;
    public string KeyCode { get; set; } = string.Empty;
    public SecurityViewModel Security { get; set; } = new();
    public KeyViewModel[] UserKeys { get; set; } = [];
    public KeyViewModel[] PoliceKeys { get; set; } = [];
    public KeyViewModel[] MonterKeys { get; set; } = [];

    public KeyService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    /// <summary>
    /// Searches user keys, then police, then monter, and reports the first match. An empty report
    /// text means no match was found.
    /// </summary>
    public bool IsKeyExist(string keyCode, out string reportText)
    {
        foreach (var user in UserKeys)
        {
            if (user.Code != keyCode) continue;
            reportText = $"Ключ существует. Тип: Пользователь. Номер: {user.Id}.";
            return true;
        }
    
        foreach (var police in PoliceKeys)
        {
            if (police.Code != keyCode) continue;
            reportText = $"Ключ существует. Тип: ГЗ. Номер: {police.Id}.";
            return true;
        }
        
        foreach (var monter in MonterKeys)
        {
            if (monter.Code != keyCode) continue;
            reportText = $"Ключ существует. Тип: Монтер. Номер: {monter.Id}.";
            return true;
        }

        reportText = "";
        return false;
    }

    public byte[] ParseHexStringToByteArray(string hexString)
    {
        // Null, empty or whitespace input gives eight zero bytes.
        if (string.IsNullOrWhiteSpace(hexString)) return new byte[8];

        var hexStrings = hexString.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        // Only the last token is padded when it has a single digit, and it gains a trailing zero.
        // For example, "A B C" becomes 0x0A, 0x0B, 0xC0, which is then zero-padded to eight bytes.
        // Longer input is kept whole, not cut to eight.
        if (hexStrings.Count > 0 && hexStrings.Last().Length == 1)
        {
            hexStrings[^1] += "0";
        }
        
        // Convert.ToByte throws for a token that is not hex or does not fit in a byte.
        var byteArray = hexStrings.Select(hex => Convert.ToByte(hex, 16)).ToArray();
        if (byteArray.Length < 8)
        {
            Array.Resize(ref byteArray, 8); // Дополняем массив нулями до длины 8
        }
        
        return byteArray;
    }

    public string ConvertByteArrayToHexString(byte[] byteArray)
    {
        if (byteArray == null || byteArray.Length == 0)
            return string.Empty;

        // Each byte becomes two upper-case hex digits, so the output can be parsed back by
        // ParseHexStringToByteArray.
        var hexString = string.Join(" ", byteArray.Select(b => b.ToString("X2")));

        return hexString;
    }

    /// <summary>
    /// Clears the code and every area flag on the same instance it was given, and returns that
    /// instance.
    /// </summary>
    public KeyViewModel ClearKey(KeyViewModel key)
    {
        key.Code = string.Empty;
        for (var i = 0; i < key.IsArea.Length; i++)
        {
            key.IsArea[i] = false; 
        }
        return key;
    }

    public KeyViewModel[] ClearKeys(KeyViewModel[] keys)
    {
        for (var i = 0; i < keys.Length; i++)
        {
            keys[i] = ClearKey(keys[i]);
        }
        return keys;
    }
    
    public void LoadFromContext()
    {
        Security = _context.Security.ToViewModel();
        UserKeys = new KeyViewModel[_context.UserKeyConfig.Keys.Length];
        for (var i = 0; i < UserKeys.Length; i++)
        {
            // Only user keys receive the area count, so only they carry per-area flags.
            UserKeys[i] = _context.UserKeyConfig.Keys[i].ToViewModel(i+1, _context.AreaConfig.Area.Length);
        }

        PoliceKeys = new KeyViewModel[_context.PoliceKeyConfig.Keys.Length];
        for (var i = 0; i < PoliceKeys.Length; i++)
        {
            PoliceKeys[i] = _context.PoliceKeyConfig.Keys[i].ToViewModel(i + 1);
        }

        MonterKeys = new KeyViewModel[_context.MonterKeyConfig.Keys.Length];
        for (var i = 0; i < MonterKeys.Length; i++)
        {
            MonterKeys[i] = _context.MonterKeyConfig.Keys[i].ToViewModel(i + 1);
        }
    }

    public void UpdateContext()
    {
        foreach (var user in UserKeys)
        {
            // Depends on the 1-based Ids assigned in LoadFromContext. An Id outside the context
            // array's range throws.
            var i = user.Id - 1;
            _context.UserKeyConfig.Keys[i] = user.ToModel(_context.AreaConfig.Area.Length);
        }
        
        foreach (var police in PoliceKeys)
        {
            var i = police.Id - 1;
            _context.PoliceKeyConfig.Keys[i] = police.ToModel();
        }
        
        foreach (var monter in MonterKeys)
        {
            var i = monter.Id - 1;
            _context.MonterKeyConfig.Keys[i] = monter.ToModel();
        }
        
        _context.Security = Security.ToModel();
    }

    public TouchMemorySettings GetTouchMemorySettings()
    {
        return new TouchMemorySettings
        {
            IsNoReactionMode = IsNoReactionMode,
            IsInitCryptoMode = IsInitMode,
            CryptoBuffer = Security.ToModel().DallasCryptoBuf
        };
    }
}
