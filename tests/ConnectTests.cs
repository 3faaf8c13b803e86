/*
 * Connects the application to the simulated panel over UDP. With the right password it reads the
 * panel's serial number and MAC, reports progress up to 100, and loads the zone count and firmware
 * version. A wrong password gives the wrong-password error first, closes the driver and leaves no
 * connection. An empty adapter name is refused by OpenDriver.
 */
namespace Tests;

public class ConnectTests
{
    [Fact]
    public void ConnectsOverEthernetAndReadsSerialNumberAndMac()
    {
        using var app = new AppOverUdp();
        var progress = new List<int>();
        app.Device.ConnectAndWriteProgressChanged = progress.Add;
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        Assert.Equal("SN-000123", app.App.GetSerialNumber());
        Assert.Equal("02:00:00:12:34:56", app.App.GetMacAddress());
        Assert.False(app.App.IsDeviceBootloader);
        Assert.Equal(100, progress.Last());
        Assert.Equal(10, app.Device.ZoneService.NumberOfZones);
        Assert.Equal("1.0.0", app.Device.FlasherService.FlasherRemoteInfo.FirmwareInfo.Version);
    }

    [Fact]
    public void WrongPasswordGivesErrorAndNoConnection()
    {
        using var app = new AppOverUdp(password: "654321");
        Assert.False(app.Connect());
        Assert.Equal("Неверный пароль.", app.Errors.First());
        Assert.True(AppOverUdp.Wait(() => !app.App.IsDriverOpened()));
        Assert.False(app.App.IsDeviceConnected);
    }

    [Fact]
    public void EmptyAdapterIsRefused()
    {
        using var app = new AppOverUdp(adapter: "");
        // OpenDriver fails and reports exactly one error.
        Assert.False(app.App.OpenDriver());
        Assert.Equal(["Не выбран адаптер."], app.Errors);
    }
}
