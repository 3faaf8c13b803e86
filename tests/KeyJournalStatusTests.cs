using BL.Mappings;
using BL.ViewModels;
using DAL.Enums;
using DAL.Models.StatusAndInfo.Gsm;
using Example;

namespace Tests;

public class KeyJournalStatusTests
{
    [Fact]
    public void ReadsKeyOnPanelsReaderAndFindsItsSlot()
    {
        using var app = new AppOverUdp();
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        var keys = app.Device.KeyService;
        string? code = null, error = null;
        // With nothing on the panel's reader the read fails and only the error text is set.
        Assert.False(app.Locked(() => app.Device.GetTmKey(out code, out error)));
        Assert.Equal("Ключ не приложен к считывателю.", error);

        app.Panel.KeyOnReader = [0x01, 0xA2, 0xB3, 0xC4, 0xD5, 0xE6, 0xF7, 0x08];
        keys.IsNoReactionMode = true;
        // No-reaction mode is switched on before the read, and afterwards the panel reports
        // touch-memory flags of 1; the eight key bytes come back as upper-case hex pairs separated
        // by spaces.
        Assert.True(app.Locked(() => app.Device.GetTmKey(out code, out error)), error);
        Assert.Equal("01 A2 B3 C4 D5 E6 F7 08", code);
        Assert.Equal(1, app.Panel.TouchMemoryFlags);
        Assert.False(keys.IsKeyExist(code!, out _));
        // PoliceKeys index 1 is reported as number 2, so the report numbers slots from 1.
        keys.PoliceKeys[1].Code = code!;
        Assert.True(keys.IsKeyExist(code!, out var report));
        Assert.Equal("Ключ существует. Тип: ГЗ. Номер: 2.", report);
    }

    [Fact]
    public void ReadsWholeJournalThenMonitorsNewMessages()
    {
        using var app = new AppOverUdp();
        // These are arming events for zones 1 to 60.
        for (int i = 1; i <= 60; i++)
        {
            app.Panel.AddJournal(JournalCode.ZoneArmed, (ushort)i);
        }

        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        var progress = new List<int>();
        app.Device.GetJournalProgressChanged = progress.Add;
        string? error = null;
        Assert.True(app.Locked(() => app.Device.GetJournal(out error)), error);
        var journal = app.Device.JournalService;
        // 63 counts the 60 added entries plus three others; zone 60 sits at index 61, second to
        // last.
        Assert.Equal(63, journal.Messages.Count);
        Assert.Equal("Зона 60. Постановка на охрану.", journal.Messages[61].Message);
        // Progress is reported in several steps and ends at 100.
        Assert.True(progress.Count >= 3);
        Assert.Equal(100, progress.Last());
        Assert.True(journal.IsMonitoringMode);

        app.Panel.AddJournal(JournalCode.KeyPicking);
        // After the full read the service stays in monitoring mode, so the new panel entry is
        // appended without another GetJournal call.
        Assert.True(AppOverUdp.Wait(() => journal.Messages.Count == 64));
        Assert.Equal("ТРЕВОГА! Подбор ключа.", journal.Messages[63].Message);
    }

    [Fact]
    public void LiveStatusShowsZonesAndPanelClock()
    {
        using var app = new AppOverUdp();
        // Putting zone 1 under security and marking it used in area 1 makes it show as guarded and
        // normal below, while zone 2 stays disabled.
        app.Panel.Context.ZoneConfig.Zones[0].Type = ZoneType.Security;
        app.Panel.Context.AreaConfig.Area[0].IsZoneUsed = 1;
        var refreshed = 0;
        app.Device.RefreshRequest = () => refreshed++;
        Assert.True(app.Connect(), string.Join(" ", app.Errors));
        var info = app.Device.DeviceInfoService;
        // The panel clock is read in the background, so this waits until the reported time falls
        // within the last 10 seconds.
        Assert.True(AppOverUdp.Wait(() => info.DeviceState.DeviceDateTime > DateTime.Now.AddSeconds(-10)));
        Assert.InRange(info.DeviceState.DeviceDateTime, DateTime.Now.AddSeconds(-10), DateTime.Now.AddSeconds(1));
        Assert.Equal(["Шлейф 1", "Шлейф 2"], info.ZonesStatus.Take(2).Select(z => z.Name));
        // Indexes 8 and 9 carry fixed names instead of numbered zone names.
        Assert.Equal(("Тамперный", "Кнопка ПДТВ"), (info.ZonesStatus[8].Name, info.ZonesStatus[9].Name));
        Assert.Equal(("Да", "Норма"), (info.ZonesStatus[0].IsOnGuard.Item1, info.ZonesStatus[0].Status.Item1));
        Assert.Equal("Отключено", info.ZonesStatus[1].Status.Item1);
        Assert.Equal(1, info.DeviceState.NumOfZonesOnGuard);
        Assert.Equal(4, info.PowerChannels.Length);
        Assert.True(refreshed > 0);

        var sim = new GsmSimInfoModel();
        // The first word is a flag mask; the view model turns these flags into a communication
        // error of Нет and a module init error of Да.
        sim.FromUshortArray([0b1_0001, (ushort)GsmSimStatus.Norm, 0]);
        Assert.Equal(("Нет", "Да"), (sim.ToViewModel(1).IsCommunicationError.Item1, sim.ToViewModel(1).IsModuleInitError.Item1));
    }

    [Fact]
    public void JournalFiltersAndCounters()
    {
        AppComposition.Create(out var device);
        var journal = device.JournalService;
        JournalMessageViewModel Message(int id, JournalMessageType type, string text, int day)
            => new() { Id = id, MessageType = type, Message = text, DateTime = new DateTime(2026, 3, day) };
        // Filtered results come back in descending date order, 5 down to 1, the reverse of the
        // load order.
        journal.LoadFormFile(
        [
            Message(1, JournalMessageType.Info, "Включение устройства.", 1),
            Message(2, JournalMessageType.Status, "Зона 1. Постановка на охрану.", 2),
            Message(3, JournalMessageType.Malfunction, "Ошибка питания GSM-модуля номер 1.", 3),
            Message(4, JournalMessageType.Status, "Зона 2. Снятие с охраны.", 4),
            Message(5, JournalMessageType.Undefined, "Неизвестное сообщение", 5),
        ]);
        Assert.Equal((1, 2, 1, 1), (journal.InfoCount, journal.StatusChangeCount, journal.MalfCount, journal.UnknownCount));

        journal.IsShowInfo = journal.IsShowStatus = journal.IsShowMalf = true;
        Assert.Equal([5, 4, 3, 2, 1], journal.GetFilteredMessages().Select(m => m.Id));
        // The text filter ignores case: зона matches the capitalised Зона in messages 2 and 4.
        journal.FilterByText = "зона";
        Assert.Equal([4, 2], journal.GetFilteredMessages().Select(m => m.Id));
        journal.FilterByText = null;
        // Both date bounds are inclusive, so 2 to 4 March keeps ids 2, 3 and 4.
        journal.FilterByStartDate = new DateTime(2026, 3, 2);
        journal.FilterByEndDate = new DateTime(2026, 3, 4);
        Assert.Equal([4, 3, 2], journal.GetFilteredMessages().Select(m => m.Id));
        journal.IsShowStatus = false;
        Assert.Equal([3], journal.GetFilteredMessages().Select(m => m.Id));
        journal.IsShowMalf = false;
        journal.FilterByStartDate = journal.FilterByEndDate = null;
        // With only info shown, the undefined message 5 still appears, so these show flags do not
        // hide unknown messages.
        Assert.Equal([5, 1], journal.GetFilteredMessages().Select(m => m.Id));

        journal.Clear();
        Assert.Empty(journal.Messages);
        Assert.Equal(0, journal.InfoCount + journal.StatusChangeCount + journal.MalfCount + journal.UnknownCount);
    }
}
