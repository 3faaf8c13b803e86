using System.Collections.Concurrent;
using System.Diagnostics;
using BL.Services;
using BL.Services.Interfaces;
using DeviceSimulator;
using Example;
using Remote.Drivers.Enums;

namespace Tests;

public class SerialAndBluetoothTests
{
    /// <summary>
    /// The stand-in panel and the application's classes, selected for a COM port or Bluetooth; a socat pty pair for the COM port
    /// </summary>
    private sealed class Rig : IDisposable
    {
        /// <summary>
        /// A fresh id per rig keeps the link paths of concurrent tests apart.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");

        public PanelServer Server { get; } = new(new Panel());
        public AppService App { get; } = AppComposition.Create(out _);
        public ConcurrentQueue<string> Errors { get; } = new();
        public ConcurrentQueue<string> Critical { get; } = new();
        public Process? Socat { get; private set; }
        public string ProgramLink => $"/tmp/ttyCOM1-{_id}";
        public string PanelLink => $"/tmp/ttyCOM2-{_id}";

        public Rig(ConnectionType type)
        {
            App.SelectedConnection = type;
            foreach (IDriverService driver in new IDriverService[] { App.ComPortService, App.BluetoothSerialPortDriver })
            {
                driver.Password = "123456";
                driver.GeneralErrorEvent = Errors.Enqueue;
                driver.CriticalErrorEvent = Critical.Enqueue;
            }
        }

        public void StartSocat()
        {
            var info = new ProcessStartInfo("socat") { RedirectStandardError = true };
            info.ArgumentList.Add($"pty,raw,echo=0,link={ProgramLink}");
            info.ArgumentList.Add($"pty,raw,echo=0,link={PanelLink}");
            Socat = Process.Start(info)!;
            // Standard error is read asynchronously and discarded so socat cannot stall on a full
            // pipe.
            Socat.ErrorDataReceived += (_, _) => { };
            Socat.BeginErrorReadLine();
            // The panel opens its link only after socat has created both links.
            Assert.True(Wait(() => File.Exists(ProgramLink) && File.Exists(PanelLink)), "socat made no links");
            Server.StartSerial(PanelLink);
        }

        public bool Connect()
        {
            // The wait ends on a connection or on any error, and the final check decides the
            // result; without it, an error would count as success.
            return App.OpenDriver() && App.Connect()
                && Wait(() => App.IsDeviceConnected || !Errors.IsEmpty || !Critical.IsEmpty) && App.IsDeviceConnected;
        }

        public string Messages => string.Join(" ", Errors.Concat(Critical));

        public void Dispose()
        {
            // The app disconnects before the panel and socat go away.
            App.Disconnect().Wait();
            Server.Dispose();
            if (Socat is not null)
            {
                if (!Socat.HasExited)
                {
                    Socat.Kill();
                }

                Socat.WaitForExit();
                Socat.Dispose();
                File.Delete(ProgramLink);
                File.Delete(PanelLink);
            }
        }
    }

    private static bool Wait(Func<bool> condition) => AppOverUdp.Wait(condition);

    [Fact]
    public void ConnectsOverComPortAndDisconnectsWhenThePortVanishes()
    {
        using var rig = new Rig(ConnectionType.ComPort);
        rig.StartSocat();
        rig.App.ComPortService.SelectedCom = rig.ProgramLink;
        Assert.True(rig.Connect(), rig.Messages);
        Assert.Equal("SN-000123", rig.App.GetSerialNumber());

        // Killing socat removes the port under the open driver, which must then close and raise a
        // critical error.
        rig.Socat!.Kill();
        Assert.True(Wait(() => !rig.App.IsDriverOpened() && !rig.Critical.IsEmpty), rig.Messages);
        Assert.Contains("Ошибка драйвера COM-порта.", rig.Critical);
        Assert.False(rig.App.IsDeviceConnected);
    }

    [Fact]
    public void ComPortNameWithoutComIsRefused()
    {
        using var rig = new Rig(ConnectionType.ComPort);
        // A path without COM in its name is refused before any port is opened, while the socat
        // links above, named ttyCOM, are accepted.
        rig.App.ComPortService.SelectedCom = "/dev/ttyUSB0";
        Assert.False(rig.App.OpenDriver());
        Assert.Equal(["Не выбран порт."], rig.Errors);
        Assert.False(rig.App.IsDriverOpened());
    }

    [Fact]
    public void ConnectsOverBluetoothAndRefusesAnUnknownDevice()
    {
        using var rig = new Rig(ConnectionType.Bluetooth);
        var port = rig.Server.StartTcp(0);
        // The Bluetooth stub takes its TCP port and device names from these environment variables.
        Environment.SetEnvironmentVariable("ANDROID_BT_STUB_PORT", port.ToString());
        Environment.SetEnvironmentVariable("ANDROID_BT_STUB_DEVICES", "Панель");
        try
        {
            rig.App.BluetoothSerialPortDriver.SelectedDevice = "Другая";
            Assert.False(rig.App.OpenDriver());
            // The single error quotes the device name that was not found.
            Assert.Contains("\"Другая\"", Assert.Single(rig.Errors));
            Assert.False(rig.App.IsDriverOpened());

            rig.Errors.Clear();
            rig.App.BluetoothSerialPortDriver.SelectedDevice = "Панель";
            Assert.True(rig.Connect(), rig.Messages);
            Assert.Equal("SN-000123", rig.App.GetSerialNumber());
        }
        finally
        {
            // These variables are process-wide, so they are cleared even when an assertion fails,
            // keeping them from reaching other tests.
            Environment.SetEnvironmentVariable("ANDROID_BT_STUB_PORT", null);
            Environment.SetEnvironmentVariable("ANDROID_BT_STUB_DEVICES", null);
        }
    }
}
