using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.Journal;
using DAL.Models.StatusAndInfo;
using DeviceSimulator;
using Remote.Drivers;
using Remote.Protocol;
using Remote.Protocol.Enums;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using Remote.Services;

namespace Tests;

/// <summary>
/// The stand-in panel on a free UDP port and the program's own protocol chain connected to it over loopback
/// </summary>
public sealed class PanelOverUdp : IDisposable
{
    public Panel Panel { get; } = new();
    public PanelServer Server { get; }
    public int Port { get; }
    public PacketBuilder Builder { get; }
    public PacketParser Parser { get; }
    public EthernetDriver Driver { get; }
    public RemoteService Remote { get; }

    public PanelOverUdp()
    {
        Server = new PanelServer(Panel);
        // Port 0 lets the system pick a free port, and StartUdp returns the port actually bound so
        // the driver can aim at it.
        Port = Server.StartUdp(0);
        // One crypto instance backs both builder and parser, so what the builder encrypts the
        // parser can read.
        var crypto = new PacketCrypto();
        Builder = new PacketBuilder(crypto);
        Parser = new PacketParser(crypto, Builder);
        Driver = new EthernetDriver(Parser);
        // If the driver fails to start, its message becomes the assertion text; RemoteService is
        // built only after this.
        Assert.True(Driver.Start($"[lo],[127.0.0.1],[0],[{Port}]", out var message), message);
        Remote = new RemoteService(new ProtocolService(Builder, Parser));
    }

    public void Dispose()
    {
        // The driver is stopped before the server it talks to is disposed.
        Driver.Stop();
        Server.Dispose();
    }
}

public class RemoteTests
{
    [Fact]
    public void PingAcceptsOnlyThePanelsPassword()
    {
        using var panel = new PanelOverUdp();
        Assert.Equal(RequestResult.WrongPassword, panel.Remote.IsDeviceConnected(panel.Driver, "000000", out var message));
        Assert.Equal("Неверный пароль.", message);
        // An empty password is refused the same way as a wrong one.
        Assert.Equal(RequestResult.WrongPassword, panel.Remote.IsDeviceConnected(panel.Driver, "", out _));
        // After a refused ping, other requests are refused as well until the right password is
        // sent.
        Assert.Equal(RequestResult.WrongPassword, panel.Remote.GetJournalInfo(panel.Driver, out _, out _));
        Assert.Equal(RequestResult.Success, panel.Remote.IsDeviceConnected(panel.Driver, "123456", out _));
    }

    [Fact]
    public void ReadsDeviceConfigurationAndFlasherInfo()
    {
        using var panel = new PanelOverUdp();
        panel.Remote.IsDeviceConnected(panel.Driver, "123456", out _);
        Assert.Equal(RequestResult.Success, panel.Remote.GetDeviceConfiguration(panel.Driver, out var config, out var flasherInfo, out _));
        Assert.Equal("Панель (стенд)", config.DeviceName);
        Assert.Equal(panel.Panel.Context.DeviceConfiguration.ToByteArray(), config.ToByteArray());
        var bootloader = new BootloaderInfoModel();
        // flasherInfo holds the bootloader block followed by the firmware header; FromUshortArray
        // returns the words left after the bootloader part, and these are converted to bytes for
        // the header.
        var rest = bootloader.FromUshortArray(flasherInfo);
        Assert.Equal("Загрузчик", bootloader.BootloaderName);
        var firmware = new FirmwareInfoHeaderModel();
        firmware.FromByteArray(ParameterStruct.UShortArrayToByteArray(rest));
        Assert.Equal(panel.Panel.Firmware.GetVersion(), firmware.GetVersion());
    }

    [Fact]
    public void WrittenContextIsReadBack()
    {
        using var panel = new PanelOverUdp();
        panel.Remote.IsDeviceConnected(panel.Driver, "123456", out _);
        Assert.Equal(RequestResult.Success, panel.Remote.GetContextInfo(panel.Driver, out var info, out _));
        // The panel reports 11 context items; the Pcn item's size is kept so the data read next
        // can be checked against it.
        Assert.Equal(11, info.ContextItems.Count);
        var pcnSize = info.ContextItems.Single(i => i.Type == ConfigType.Pcn).Size;

        Assert.Equal(RequestResult.Success, panel.Remote.GetContext(panel.Driver, [ConfigType.Pcn], out var templates, out _));
        var pcn = templates.Single();
        Assert.Equal(pcnSize, pcn.Data.Length);
        // Element 4 of the Pcn data maps to the panel's device number, as the read-back of 4321
        // shows.
        pcn.Data[0] = 1;
        pcn.Data[4] = 4321;
        // A write takes three requests in this order: BeginWrite announcing the items,
        // WriteContextItem for each item, then EndWrite.
        Assert.Equal(RequestResult.Success, panel.Remote.BeginWrite(panel.Driver, [pcn], out _));
        Assert.Equal(RequestResult.Success, panel.Remote.WriteContextItem(panel.Driver, pcn, out _));
        Assert.Equal(RequestResult.Success, panel.Remote.EndWrite(panel.Driver, out _));

        panel.Remote.GetContext(panel.Driver, [ConfigType.Pcn], out templates, out _);
        Assert.Equal(pcn.Data, templates.Single().Data);
        Assert.Equal(4321u, panel.Panel.Context.PcnConfig.DeviceNumber);

        // A one-element Pcn item does not match the expected size, so the panel's answer is
        // reported as unexpected data.
        var wrongSize = new TemplateConfig { Type = ConfigType.Pcn, Data = [1] };
        panel.Remote.BeginWrite(panel.Driver, [wrongSize], out _);
        Assert.Equal(RequestResult.ExpectedDataMismatch, panel.Remote.WriteContextItem(panel.Driver, wrongSize, out var message));
        Assert.Equal("Получен неверный ответ.", message);
    }

    [Fact]
    public void ReadsJournalInfoAndMessages()
    {
        using var panel = new PanelOverUdp();
        panel.Remote.IsDeviceConnected(panel.Driver, "123456", out _);
        // After the clock is synced the journal holds three messages, and reading 2 of them from
        // index 1 gives the init and time-sync entries.
        Assert.Equal(RequestResult.Success, panel.Remote.SyncDateTime(panel.Driver, new DateTime(2026, 5, 4, 3, 2, 1), out _));
        Assert.Equal(RequestResult.Success, panel.Remote.GetJournalInfo(panel.Driver, out var head, out _));
        var journal = new JournalModel();
        journal.HeadFromUshortArray(head);
        Assert.Equal(3u, journal.NumOfMessages);

        Assert.Equal(RequestResult.Success, panel.Remote.GetJournalData(panel.Driver, 1, 2, out var data, out _));
        journal.AddMessages(data);
        Assert.Equal([JournalCode.InitCompleted, JournalCode.TimeSyncronized], journal.Messages.Select(m => m.Code));
        // The time-sync entry's stored seconds convert back to a time at most 4 seconds after the
        // one set above.
        Assert.InRange(Features.DateTimeConverter.SecondsToDateTime((int)journal.Messages[1].DateTime), new DateTime(2026, 5, 4, 3, 2, 1), new DateTime(2026, 5, 4, 3, 2, 5));
    }

    [Fact]
    public void ReadsDeviceInfo()
    {
        using var panel = new PanelOverUdp();
        panel.Remote.IsDeviceConnected(panel.Driver, "123456", out _);
        panel.Panel.Context.ZoneConfig.Zones[0].Type = ZoneType.Security;
        panel.Panel.Context.AreaConfig.Area[0].IsZoneUsed = 1;
        var info = new DeviceInfoModel(panel.Panel.Context.DeviceConfiguration);
        Assert.Equal(RequestResult.Success, panel.Remote.GetDeviceInfo(panel.Driver, info, out _));
        Assert.Equal(ElementStatus.Normal, info.ZonesStatus[0].CurrentStatus);
        Assert.True(info.ZonesStatus[0].IsOnGuard);
        Assert.Equal(ElementStatus.Disabled, info.ZonesStatus[1].CurrentStatus);
        Assert.True(info.AreasStatus[0].IsUsed);
        // The counter must lie no more than 5 behind the panel clock at the moment of the check.
        Assert.InRange(info.DeviceState.DateTimeCounter, panel.Panel.Clock - 5, panel.Panel.Clock);
        Assert.Equal(panel.Panel.Context.DeviceConfiguration.NumOfEndpoints, info.PcnInfo.NumOfChannels);
    }

    [Fact]
    public void ParserRefusesDamagedAndForeignPackets()
    {
        using var panel = new PanelOverUdp();
        // Answer builds a ping, has the panel answer it directly and takes the first answer
        // packet; every call builds a new request.
        byte[] Answer() => panel.Panel.Receive(new Queue<byte>(panel.Builder.Build([new() { parameter = Parameters.BL_Ping }])))[0];

        var answer = Answer();
        // Stray bytes ahead of a packet are skipped, and the packet still parses.
        Assert.Equal(RequestResult.Success, panel.Parser.Parse(new Queue<byte>([0x13, 0x00, 0xE6, .. answer]), out var parameters));
        Assert.Equal(Parameters.BL_Ping, parameters.Single().parameter);

        var damaged = Answer();
        // Flipping one bit inside the packet is caught by the CRC check.
        damaged[40] ^= 0x01;
        Assert.Equal(RequestResult.CRC_Mismatch, panel.Parser.Parse(new Queue<byte>(damaged), out _));

        var wrongMark = Answer();
        var crypto = new PacketCrypto();
        // Bytes 22 to 29 go to Decrypt and Encrypt together with the body, which runs from byte 30
        // up to the last two bytes; the first decrypted byte is changed, the body is encrypted
        // again, and WithCrc is applied, so the result expected here is DecryptionFailure rather
        // than CRC_Mismatch.
        var helper = wrongMark[22..30];
        var body = crypto.Decrypt(wrongMark[30..^2], helper);
        body[0] = 0x28;
        crypto.Encrypt(body, helper).CopyTo(wrongMark, 30);
        Assert.Equal(RequestResult.DecryptionFailure, panel.Parser.Parse(new Queue<byte>(FileTests.WithCrc(wrongMark)), out _));

        var old = Answer();
        // A second answer is built after the first, so the first now counts as out of sequence.
        Answer();
        Assert.Equal(RequestResult.WrongSequence, panel.Parser.Parse(new Queue<byte>(old), out _));

        var tooLong = Answer();
        // With bytes 2 and 3 set to 0xFF, the parser finds no complete response in the queue.
        tooLong[2] = 0xFF;
        tooLong[3] = 0xFF;
        Assert.Equal(RequestResult.NoResponseFound, panel.Parser.Parse(new Queue<byte>(tooLong), out _));
    }
}
