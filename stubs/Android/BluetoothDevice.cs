// Stand-in for Android's API (Android.Bluetooth.BluetoothDevice), not the real one.

using Java.Util;

namespace Android.Bluetooth;

public class BluetoothDevice
{
    internal BluetoothDevice(string name)
    {
        Name = name;
    }

    public string? Name { get; }

    public BluetoothSocket? CreateRfcommSocketToServiceRecord(UUID? uuid) => new BluetoothSocket();
}
