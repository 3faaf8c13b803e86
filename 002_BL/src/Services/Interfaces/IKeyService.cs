/*
 * Touch-memory key configuration: user, police and monter key sets, security keys, init and
 * no-reaction modes, and helpers that convert between hex strings and byte arrays.
 * GetTouchMemorySettings returns the protocol-level TouchMemorySettings.
 */
using BL.ViewModels;
using Remote.Protocol.Structure;

namespace BL.Services.Interfaces;

public interface IKeyService : IContextItem
{
    bool IsInitMode { get; set; }
    bool IsNoReactionMode { get; set; }
    string KeyCode { get; set; }

    SecurityViewModel Security { get; set; }
    KeyViewModel[] UserKeys { get; set; }
    KeyViewModel[] PoliceKeys { get; set; }
    KeyViewModel[] MonterKeys { get; set; }

    bool IsKeyExist(string keyCode, out string reportText);
    byte[] ParseHexStringToByteArray(string hexString);
    string ConvertByteArrayToHexString(byte[] byteArray);
    KeyViewModel ClearKey(KeyViewModel key);
    KeyViewModel[] ClearKeys(KeyViewModel[] keys);
    TouchMemorySettings GetTouchMemorySettings();
}
