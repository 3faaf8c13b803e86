/*
 * Checks the device service against the simulated panel and on its own. One test edits zones,
 * areas, keys, network, GSM, PCN, security and logic under the application's semaphore, writes
 * them over UDP, wipes the local copy, and reconnects to read them back. Another saves the
 * configuration to bytes, loads it into a second instance, and shows that a damaged or foreign
 * array is refused without changes. The last covers area membership, resets and the zone
 * reaction-time minimum.
 */
using Example;

namespace Tests;

public class ConfigurationEditTests
{
    [Fact]
    public void EditedConfigurationIsWrittenAndReadBackOnNextConnect()
    {
        using var app = new AppOverUdp();
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        var device = app.Device;
        var results = new List<(string Message, bool IsError)>();
        // Collects each (message, is error) pair the write reports; exactly one success is
        // expected.
        device.OnWriteProgramm = results.Add;
        app.Locked(() =>
        {
            device.ZoneService.Zones[0].Type = "Входной";
            device.ZoneService.Zones[0].TimeToEnter = 20;
            // This reads back as 10000 below, so the round trip does not keep a reaction time this
            // large.
            device.ZoneService.Zones[0].ReactionTime = 20000;
            device.AreaService.ToggleZone(1, 0);
            device.KeyService.UserKeys[2].Code = "01 A2 B3 C4 D5 E6 F7 08";
            device.KeyService.UserKeys[2].IsArea[1] = true;
            device.EthernetService.Config.LocalIp = [10, 0, 0, 7];
            device.GsmService.Config.Sim[1].Apn = "internet";
            device.PcnService.Config.DeviceNumber = 4321;
            device.PcnService.Config.Password = "ab";
            device.PcnService.EthernetEndPoints[0].DestinationPort = 7001;
            device.PcnService.GsmEndPoints[1][1].Ip = [8, 8, 4, 4];
            // The new masker key becomes the panel password: reconnecting with the old one fails
            // below, and the later connect uses this value.
            device.KeyService.Security.MaskerKey = "654321";
            // Five characters are written, but only four come back in the final check.
            device.KeyService.Security.SecurityKey = "98765";
            device.InternalLogicService.InternalLogic.BuzzerWorkTime = 5000;
            device.WriteConfiguration();
            // Locked needs a result; this value is not used.
            return 0;
        });
        Assert.Equal(("Конфигурация записана.", false), results.Single());

        app.App.Disconnect().Wait();
        // Clearing the local state makes the later checks prove that the values came from the
        // panel, not from memory.
        device.Reset();
        Assert.Equal("Не используется", device.ZoneService.Zones[0].Type);
        Assert.False(app.Connect());
        Assert.Equal("Неверный пароль.", app.Errors.Single());
        // Connect waits until it is connected or an error exists, so a leftover error would end
        // the next wait at once.
        app.Errors.Clear();
        // The failed login closes the driver on its own, so the test waits for that before opening
        // it again.
        Assert.True(AppOverUdp.Wait(() => !app.App.IsDriverOpened()));
        app.App.EthernetDriverService.Password = "654321";
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        Assert.Equal(("Входной", 20, 10000), (device.ZoneService.Zones[0].Type, device.ZoneService.Zones[0].TimeToEnter, device.ZoneService.Zones[0].ReactionTime));
        Assert.True(device.AreaService.Areas[1].IsZoneUsed[0]);
        Assert.Equal("01 A2 B3 C4 D5 E6 F7 08", device.KeyService.UserKeys[2].Code);
        Assert.Equal([false, true, false, false], device.KeyService.UserKeys[2].IsArea);
        Assert.Equal([10, 0, 0, 7], device.EthernetService.Config.LocalIp);
        Assert.Equal("internet", device.GsmService.Config.Sim[1].Apn);
        Assert.Equal((4321, "ab"), (device.PcnService.Config.DeviceNumber, device.PcnService.Config.Password));
        Assert.Equal(7001, device.PcnService.EthernetEndPoints[0].DestinationPort);
        Assert.Equal([8, 8, 4, 4], device.PcnService.GsmEndPoints[1][1].Ip);
        Assert.Equal(("654321", "9876"), (device.KeyService.Security.MaskerKey, device.KeyService.Security.SecurityKey));
        Assert.Equal(5000, device.InternalLogicService.InternalLogic.BuzzerWorkTime);
    }

    [Fact]
    public void SavedFileLoadsIntoAnotherConfiguratorAndDamagedFileChangesNothing()
    {
        AppComposition.Create(out var device);
        device.ZoneService.Zones[3].Type = "Охранный";
        device.KeyService.MonterKeys[1].Code = "33 02 03 04 05 06 07 09";
        Assert.True(device.SaveConfiguration(out var data, out var error), error);

        AppComposition.Create(out var other);
        Assert.True(other.LoadConfiguration(data, out error), error);
        Assert.Equal("Охранный", other.ZoneService.Zones[3].Type);
        Assert.Equal("33 02 03 04 05 06 07 09", other.KeyService.MonterKeys[1].Code);

        // One flipped bit is enough for the checksum to refuse the data, and the failed load
        // leaves the third instance at its defaults.
        data[150] ^= 0x01;
        AppComposition.Create(out var third);
        Assert.False(third.LoadConfiguration(data, out error));
        Assert.Equal("Ошибка в контрольной сумме файла конфигурации.", error);
        Assert.Equal("Не используется", third.ZoneService.Zones[3].Type);
        // Eight bytes fail at the header check.
        Assert.False(third.LoadConfiguration([1, 2, 3, 4, 5, 6, 7, 8], out error));
        Assert.Equal("Ошибка в заголовке файла конфигурации.", error);
    }

    [Fact]
    public void AreaAndZoneRules()
    {
        AppComposition.Create(out var device);
        var areas = device.AreaService;
        areas.ToggleZone(0, 3);
        areas.ToggleZone(1, 3);
        // After both toggles only area 1 holds zone 3, and IsZoneUsedElseWhere reports it from
        // area 0's side but not from its own.
        Assert.False(areas.Areas[0].IsZoneUsed[3]);
        Assert.True(areas.Areas[1].IsZoneUsed[3]);
        Assert.True(areas.IsZoneUsedElseWhere(0, 3));
        Assert.False(areas.IsZoneUsedElseWhere(1, 3));
        areas.ToggleZone(1, 3);
        Assert.False(areas.Areas[1].IsZoneUsed[3]);

        areas.ToggleZone(2, 5);
        areas.Areas[2].IsAckButtonUsed = true;
        // Reset clears one area's zones and its acknowledge button; ResetAll below clears the
        // zones of every area.
        areas.Reset(2);
        Assert.DoesNotContain(true, areas.Areas[2].IsZoneUsed);
        Assert.False(areas.Areas[2].IsAckButtonUsed);
        areas.ToggleZone(0, 1);
        areas.ToggleZone(3, 2);
        areas.ResetAll();
        Assert.All(areas.Areas, a => Assert.DoesNotContain(true, a.IsZoneUsed));

        var zone = device.ZoneService.Zones[4];
        zone.Type = "Принуждение";
        zone.ReactionTime = 1;
        // For this zone type, UpdateContext raises a reaction time of 1 to ReactionTimeMin.
        device.ZoneService.UpdateContext();
        Assert.Equal(device.ZoneService.ReactionTimeMin, zone.ReactionTime);
        device.ZoneService.Reset(zone);
        Assert.Equal(("Не используется", 300, 0), (zone.Type, zone.ReactionTime, zone.TimeToEnter));
    }
}
