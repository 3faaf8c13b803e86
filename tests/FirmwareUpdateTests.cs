namespace Tests;

public class FirmwareUpdateTests
{
    /// <summary>
    /// Each status entry records IsTypeBootloader at the moment that status arrives, which shows
    /// whether page writes ran in bootloader mode; with statuses left null, status changes are
    /// dropped.
    /// </summary>
    private static List<(string Message, bool IsError)> Update(AppOverUdp app, List<(string Status, bool IsBootloader)>? statuses = null)
    {
        var results = new List<(string Message, bool IsError)>();
        app.Device.OnFirmwareUpdate = results.Add;
        app.Device.UpdatesStatusChanged = s => statuses?.Add((s, app.Device.IsTypeBootloader));
        app.App.IsUpdateStarted = true;
        // Locked returns whatever its function returns, so the update call is wrapped in a lambda
        // that returns 0.
        app.Locked(() => { app.Device.UpdateFirmware(); return 0; });
        return results;
    }

    private static void Parse(AppOverUdp app, int pages)
    {
        // If parsing fails, ParseFile's report becomes the assertion message.
        Assert.True(app.Device.FlasherService.FwFileService.ParseFile(FileTests.MakeFirmwareFile(pages, majorVersion: 2), "panel.akfw", out var report), report);
    }

    [Fact]
    public void UpdatesThroughBootloaderAndReconnectsWithNewVersion()
    {
        using var app = new AppOverUdp();
        Assert.True(app.Connect(), string.Join(" ", app.Errors));

        var noFile = Update(app);
        Assert.Equal([("Файл прошивки не выбран.", true)], noFile);
        Assert.False(app.Panel.IsBootloaderMode);

        Parse(app, 3);
        var statuses = new List<(string Status, bool IsBootloader)>();
        var results = Update(app, statuses);
        Assert.Equal([("Прошивка обновлена.", false)], results);
        // A three-page file gives one status per page, counted from 1, then a completion status,
        // all raised while the device reports bootloader type.
        Assert.Equal(
            [("Записано страниц: 1 из 3.", true), ("Записано страниц: 2 из 3.", true), ("Записано страниц: 3 из 3.", true), ("Обновление завершено.", true)],
            statuses);
        Assert.False(app.Device.FlasherService.IsUpdateStarted);
        Assert.False(app.Panel.IsBootloaderMode);
        Assert.Equal("2.0.0", app.Panel.Firmware.GetVersion());

        // After the update the program reconnects by itself, so this waits until it sees normal
        // mode and the 2.0.0 version carried by the parsed file.
        Assert.True(AppOverUdp.Wait(() => app.App.IsDeviceConnected && !app.App.IsDeviceBootloader
            && app.Device.FlasherService.FlasherRemoteInfo.FirmwareInfo.Version == "2.0.0"),
            $"version {app.Device.FlasherService.FlasherRemoteInfo.FirmwareInfo.Version}; {string.Join(" ", app.Errors)}");
        Assert.Equal("SN-000123", app.App.GetSerialNumber());
        Assert.Empty(app.Errors);
    }

    [Fact]
    public void PageCountMismatchStopsUpdateInBootloader()
    {
        using var app = new AppOverUdp();
        // The panel expects 2 pages while the file has 3, so the bootloader refuses the write and
        // the device stays in bootloader mode on 1.0.0.
        app.Panel.FlashPages = 2;
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        Parse(app, 3);

        var statuses = new List<(string Status, bool IsBootloader)>();
        var results = Update(app, statuses);
        Assert.Equal([("Несовпадение количества страниц", true)], results);
        Assert.Equal([("Несовпадение количества страниц", true)], statuses);
        Assert.False(app.Device.FlasherService.IsUpdateStarted);
        Assert.Equal("Несовпадение количества страниц", app.Device.FlasherService.ErrorMessage);

        Thread.Sleep(1500); // a few timer rounds against the bootloader
        Assert.True(app.Panel.IsBootloaderMode);
        Assert.True(app.App.IsDeviceBootloader);
        Assert.True(app.App.IsDeviceConnected);
        Assert.Equal("1.0.0", app.Panel.Firmware.GetVersion());
        Assert.Equal("1.0.0", app.Device.FlasherService.FlasherRemoteInfo.FirmwareInfo.Version);
        Assert.Empty(app.Errors);
    }
}
