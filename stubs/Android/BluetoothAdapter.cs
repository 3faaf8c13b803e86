// Stand-in for Android's API (Android.Bluetooth.BluetoothAdapter), not the real one.
// DefaultAdapter is null when ANDROID_BT_STUB_PORT is unset; bonded devices' names come from ANDROID_BT_STUB_DEVICES (comma-separated).

namespace Android.Bluetooth;

public class BluetoothAdapter
{
    public static BluetoothAdapter? DefaultAdapter =>
        Environment.GetEnvironmentVariable("ANDROID_BT_STUB_PORT") is null ? null : new BluetoothAdapter();

    public ICollection<BluetoothDevice>? BondedDevices =>
        (Environment.GetEnvironmentVariable("ANDROID_BT_STUB_DEVICES") ?? string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(name => new BluetoothDevice(name))
            .ToList();
}
