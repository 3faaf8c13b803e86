using System.Net.NetworkInformation;
using System.Security.Cryptography;

namespace Features;

public static class MacAddress
{
    public static byte[] DefaultMac { get; set; } = RandomNumberGenerator.GetBytes(6);
    
    public static byte[] GetCurrentPcMacAddress()
    {
        // Получаем все сетевые интерфейсы
        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

        foreach (var ni in networkInterfaces)
        {
            // Проверяем, что интерфейс подключен и не является петлевым
            if (ni.OperationalStatus == OperationalStatus.Up && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            {
                var macBytes = ni.GetPhysicalAddress().GetAddressBytes();
                if (macBytes.Length == 6) // Проверяем, что MAC-адрес состоит из 6 байт
                {
                    return macBytes;
                }
            }
        }

        // Если ничего не нашли
        return DefaultMac;
    }
}
