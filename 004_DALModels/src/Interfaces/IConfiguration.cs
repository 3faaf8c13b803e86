using DAL.Enums;

namespace DAL.Models.Interfaces;

/// <summary>
/// One configuration (context) of the device, written as an array of ushort
/// </summary>
public interface IConfiguration
{
    ConfigType Type { get; }

    void FromUshortArray(ushort[] data);

    ushort[] ToUshortArray();
}
