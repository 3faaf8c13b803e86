// Stand-in for the alarm panel (a device that can't run here): answers the configurator's requests
// from its own state: configuration, contexts, journal, clock, Touch Memory reader and bootloader.
using DAL.Contexts;
using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.Journal;
using Features;
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Models.Enums;
using Remote.Protocol;
using Remote.Protocol.Enums;
using Remote.Protocol.Structure;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace DeviceSimulator;

public class Panel
{
    private static readonly int HeaderSize = Marshal.SizeOf<PacketHeader>();
    private readonly PacketCrypto _crypto = new();
    private readonly object _lock = new();
    private readonly Dictionary<ConfigType, ushort[]> _contexts = [];
    private List<ConfigType> _pendingTypes = [];
    private readonly Dictionary<ConfigType, ushort[]> _pendingContexts = [];
    private long _clockOffset;
    private bool _isAuthorized;
    private FirmwareInfoHeaderModel? _newFirmware;
    private int _writtenPages;

    /// <summary>
    /// The password that the stand-in starts with
    /// </summary>
    public const string Password = "123456";

    public DeviceContext Context { get; } = new();
    public BootloaderInfoModel Bootloader { get; } = new() { IsExist = true, MajorVersion = 1, BootloaderName = "Загрузчик", BuildDate = "2026-01-01" };
    public FirmwareInfoHeaderModel Firmware { get; private set; } = new() { IsExist = true, MajorVersion = 1, FirmwareName = "Прошивка панели", BuildDate = "2026-01-01" };
    public bool IsBootloaderMode { get; private set; }
    public int FlashPages { get; set; } = 64;
    public byte[]? KeyOnReader { get; set; }
    public ushort TouchMemoryFlags { get; private set; }

    public uint Clock => (uint)(DateTimeConverter.DateTimeToSeconds(DateTime.Now) + _clockOffset);

    public Panel()
    {
        var config = Context.DeviceConfiguration;
        config.Version = Firmware.GetVersion();
        config.DeviceName = "Панель (стенд)";
        config.PcnName = "ПЦН";
        Context.Manufacture.SerialNumber = "SN-000123";
        Context.Manufacture.Mac = [0x02, 0x00, 0x00, 0x12, 0x34, 0x56];
        Encoding.UTF8.GetBytes(Password).CopyTo(Context.Security.MainPassword, 0);
        foreach (var item in Context.Configurations)
        {
            _contexts[item.Type] = item.ToUshortArray();
        }

        AddJournal(JournalCode.Reboot);
        AddJournal(JournalCode.InitCompleted);
    }

    public void AddJournal(JournalCode code, ushort expanded = 0)
    {
        lock (_lock)
        {
            Context.Journal.Messages.Add(new JournalMessageModel { Code = code, Expanded = expanded, DateTime = Clock });
        }
    }

    /// <summary>
    /// Takes the request packets whole in the queue, returns the answer packets
    /// </summary>
    public List<byte[]> Receive(Queue<byte> input)
    {
        var answers = new List<byte[]>();
        while (input.Count >= HeaderSize)
        {
            var header = PacketHeader.FromByteArray(input.Take(HeaderSize).ToArray());
            if (header.TypeCode != PacketConstants.START_OF_PACKET_REQUEST_CODE || header.PacketSize < HeaderSize + 4)
            {
                input.Dequeue();
                continue;
            }

            if (input.Count < header.PacketSize)
            {
                break;
            }

            var packet = new byte[header.PacketSize];
            for (int i = 0; i < packet.Length; i++)
            {
                packet[i] = input.Dequeue();
            }

            var answer = Answer(header, packet);
            if (answer != null)
            {
                answers.Add(answer);
            }
        }

        return answers;
    }

    private byte[]? Answer(PacketHeader header, byte[] packet)
    {
        if (BitConverter.ToUInt16(packet, packet.Length - 2) != CRC16.CalculateCrc16(packet, packet.Length - 2))
        {
            return null;
        }

        var data = _crypto.Decrypt(packet[HeaderSize..^2], header.Helper);
        if (_crypto.IsEncrypted(data))
        {
            return null;
        }

        var answer = new List<ParameterStruct>();
        lock (_lock)
        {
            foreach (var request in PacketParser.SplitParameters(data[2..]))
            {
                Process(request, answer);
            }
        }

        return answer.Count == 0 ? null : Build(header, answer);
    }

    private void Process(ParameterStruct request, List<ParameterStruct> answer)
    {
        var data = request.data;
        if (IsBootloaderMode)
        {
            switch (request.parameter)
            {
                case Parameters.BL_Ping:
                    answer.Add(new() { parameter = Parameters.BL_Ping, data = FlasherInfo() });
                    break;
                case Parameters.FW_BeginUpdate:
                    answer.Add(new() { parameter = request.parameter, data = BeginUpdate(data) });
                    break;
                case Parameters.FW_ExecuteUpdate:
                    answer.Add(new() { parameter = request.parameter, data = WritePage(data) });
                    break;
            }

            return;
        }

        if (request.parameter == Parameters.Ping)
        {
            _isAuthorized = IsPasswordValid(data);
            answer.Add(_isAuthorized ? new() { parameter = Parameters.Ping, data = [1] } : new() { parameter = Parameters.AccessBreach, data = [] });
            if (!_isAuthorized)
            {
                answer.Add(Message("Неверный пароль."));
            }

            return;
        }

        if (request.parameter == Parameters.BL_Ping)
        {
            answer.Add(new() { parameter = Parameters.BL_Ping, data = FlasherInfo() });
            return;
        }

        if (!_isAuthorized)
        {
            answer.Add(new() { parameter = Parameters.AccessBreach, data = [] });
            answer.Add(Message("Доступ запрещен. Требуется пароль."));
            return;
        }

        switch (request.parameter)
        {
            case Parameters.DeviceConfiguration:
                answer.Add(new() { parameter = Parameters.DeviceConfiguration, data = ParameterStruct.ByteArrayToUShortArray(Context.DeviceConfiguration.ToByteArray()) });
                answer.Add(new() { parameter = Parameters.BL_Ping, data = FlasherInfo() });
                break;
            case Parameters.ContextInfo:
                answer.Add(new() { parameter = Parameters.ContextInfo, data = [.. _contexts.SelectMany(c => new[] { (ushort)c.Key, (ushort)c.Value.Length })] });
                break;
            case Parameters.GetContext:
                foreach (var type in data.Select(t => (ConfigType)t).Where(_contexts.ContainsKey))
                {
                    answer.Add(new() { parameter = Parameters.Context, data = [(ushort)type, .. _contexts[type]] });
                }

                break;
            case Parameters.BeginWriteConfig:
                _pendingTypes = [];
                _pendingContexts.Clear();
                for (int i = 0; i + 1 < data.Length; i += 2)
                {
                    _pendingTypes.Add((ConfigType)data[i]);
                }

                answer.Add(new() { parameter = Parameters.BeginWriteConfig, data = [1] });
                break;
            case Parameters.Context:
                answer.Add(WriteContext(data));
                break;
            case Parameters.EndWriteConfig:
                answer.Add(EndWrite());
                break;
            case Parameters.TouchMemorySettings:
                TouchMemoryFlags = data.Length > 0 ? data[0] : (ushort)0;
                answer.Add(new() { parameter = Parameters.TouchMemorySettings, data = data });
                break;
            case Parameters.GetTmKey:
                if (KeyOnReader == null)
                {
                    answer.Add(Message("Ключ не приложен к считывателю."));
                }
                else
                {
                    answer.Add(new() { parameter = Parameters.GetTmKey, data = ParameterStruct.ByteArrayToUShortArray(KeyOnReader) });
                }

                break;
            case Parameters.GetJournalInfo:
                answer.Add(new() { parameter = Parameters.GetJournalInfo, data = JournalInfo() });
                break;
            case Parameters.GetJournalData:
                answer.Add(new() { parameter = Parameters.GetJournalData, data = JournalData(data) });
                break;
            case Parameters.DateTime:
                if (data.Length >= 2)
                {
                    _clockOffset = ((uint)data[0] | ((uint)data[1] << 16)) - (long)DateTimeConverter.DateTimeToSeconds(DateTime.Now);
                    Context.Journal.Messages.Add(new JournalMessageModel { Code = JournalCode.TimeSyncronized, DateTime = Clock });
                }

                answer.Add(new() { parameter = Parameters.DateTime, data = data });
                break;
            case Parameters.RebootToBootloader:
                answer.Add(new() { parameter = Parameters.RebootToBootloader, data = [1] });
                IsBootloaderMode = true;
                _isAuthorized = false;
                break;
            case Parameters.ZonesStatus:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.ZonesStatus(Context) });
                break;
            case Parameters.AreasStatus:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.AreasStatus(Context) });
                break;
            case Parameters.PowerChannelsStatus:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.PowerChannels() });
                break;
            case Parameters.DeviceState:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.DeviceState(Context, Clock) });
                break;
            case Parameters.Voltage:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.Voltage(Context) });
                break;
            case Parameters.ArpTable:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.ArpTable(Context) });
                break;
            case Parameters.GsmInfo:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.GsmInfo(Context) });
                break;
            case Parameters.PcnInfo:
                answer.Add(new() { parameter = request.parameter, data = PanelStatus.PcnInfo(Context) });
                break;
        }
    }

    private bool IsPasswordValid(ushort[] data)
    {
        var password = Encoding.UTF8.GetString(ParameterStruct.UShortArrayToByteArray(data)).TrimEnd('\0');
        string Stored(byte[] bytes) => Encoding.UTF8.GetString(bytes).TrimEnd('\0');
        return password.Length != 0 && (password == Stored(Context.Security.MainPassword) || password == Stored(Context.Security.ReservePassword));
    }

    private ParameterStruct WriteContext(ushort[] data)
    {
        var echo = new ushort[4];
        Array.Copy(data, echo, Math.Min(4, data.Length));
        var type = data.Length >= 2 ? (ConfigType)data[0] : 0;
        var isValid = _pendingTypes.Contains(type) && _contexts.TryGetValue(type, out var current)
            && data[1] == current.Length && data.Length == 2 + data[1];
        if (isValid)
        {
            _pendingContexts[type] = data[2..];
        }

        return new() { parameter = Parameters.WriteContextResult, data = [(ushort)(isValid ? 1 : 0), .. echo] };
    }

    private ParameterStruct EndWrite()
    {
        var isComplete = _pendingTypes.Count != 0 && _pendingTypes.All(_pendingContexts.ContainsKey);
        if (isComplete)
        {
            foreach (var (type, data) in _pendingContexts)
            {
                _contexts[type] = data;
                Context.Configurations.First(c => c.Type == type).FromUshortArray(data);
            }

            Context.Journal.Messages.Add(new JournalMessageModel { Code = JournalCode.InitCompleted, DateTime = Clock });
        }

        _pendingTypes = [];
        _pendingContexts.Clear();
        return new() { parameter = Parameters.EndWriteConfig, data = [(ushort)(isComplete ? 1 : 0)] };
    }

    private ushort[] FlasherInfo()
    {
        var bootloader = new List<ushort> { Bootloader.MajorVersion, Bootloader.MinorVersion, Bootloader.PatchVersion };
        var text = new byte[100];
        Encoding.UTF8.GetBytes(Bootloader.BootloaderName).CopyTo(text, 0);
        Encoding.UTF8.GetBytes(Bootloader.BuildDate).CopyTo(text, 40);
        bootloader.AddRange(ParameterStruct.ByteArrayToUShortArray(text));
        return [.. bootloader, .. ParameterStruct.ByteArrayToUShortArray(Firmware.ToByteArray())];
    }

    private ushort[] JournalInfo()
    {
        var journal = Context.Journal;
        var count = (uint)journal.Messages.Count;
        uint max = 1000;
        return [(ushort)max, (ushort)(max >> 16), (ushort)count, (ushort)(count >> 16), (ushort)count, (ushort)(count >> 16), 0, 0];
    }

    private ushort[] JournalData(ushort[] data)
    {
        if (data.Length < 2)
        {
            return [];
        }

        var messages = Context.Journal.Messages.Skip(data[0]).Take(Math.Min((int)data[1], Context.Journal.MaxMessagesInRequest));
        return [.. messages.SelectMany(m => m.ToUshortArray())];
    }

    private ushort[] BeginUpdate(ushort[] data)
    {
        var header = new FirmwareInfoHeaderModel();
        header.FromByteArray(ParameterStruct.UShortArrayToByteArray(data));
        if (!header.IsExist || header.NumberOfPages == 0 || header.NumberOfPages >= FwFileConstants.MaxNumOfPages)
        {
            return [(ushort)FlasherErrorCode.BeginWrongSize, 0, 0];
        }

        _newFirmware = header;
        _writtenPages = 0;
        return [(ushort)FlasherErrorCode.Ok, 0, (ushort)Math.Min(header.NumberOfPages, FlashPages)];
    }

    private ushort[] WritePage(ushort[] data)
    {
        if (_newFirmware == null)
        {
            return [(ushort)FlasherErrorCode.NotStarted, 0, 0];
        }

        var bytes = ParameterStruct.UShortArrayToByteArray(data);
        var pages = (ushort)Math.Min(_newFirmware.NumberOfPages, FlashPages);
        if (bytes.Length != FwFileConstants.PageSize + 6)
        {
            return [(ushort)FlasherErrorCode.WrongDataPortionSize, (ushort)_writtenPages, pages];
        }

        if (BitConverter.ToUInt16(bytes, 0) != _writtenPages)
        {
            return [(ushort)FlasherErrorCode.CurrentPageIndexMismatch, (ushort)_writtenPages, pages];
        }

        if (BitConverter.ToUInt16(bytes, 4) != CRC16.CalculateCrc16(bytes[6..], FwFileConstants.PageSize))
        {
            return [(ushort)FlasherErrorCode.EncryptedCrcMismatch, (ushort)_writtenPages, pages];
        }

        _writtenPages++;
        if (_writtenPages == pages)
        {
            Firmware = _newFirmware;
            Context.DeviceConfiguration.Version = Firmware.GetVersion();
            _newFirmware = null;
            IsBootloaderMode = false;
            Context.Journal.Messages.Add(new JournalMessageModel { Code = JournalCode.FirmewareUpdatedRemote, DateTime = Clock });
        }

        return [(ushort)FlasherErrorCode.Ok, (ushort)_writtenPages, pages];
    }

    private static ParameterStruct Message(string text)
        => new() { parameter = Parameters.Message, data = ParameterStruct.ByteArrayToUShortArray(Encoding.UTF8.GetBytes(text)) };

    private byte[] Build(PacketHeader request, List<ParameterStruct> parameters)
    {
        var body = new List<byte>(BitConverter.GetBytes(PacketConstants.DECRYPTION_MARK));
        foreach (var param in parameters)
        {
            body.AddRange(param.ToByteArray());
        }

        var header = new PacketHeader(
            typeCode: PacketConstants.START_OF_PACKET_ANSWER_CODE,
            packetSize: (ushort)(HeaderSize + body.Count + 2),
            version: PacketConstants.PROTOCOL_VERSION,
            sequence: request.Sequence,
            source: [.. Context.Manufacture.Mac],
            dest: request.Source,
            helper: RandomNumberGenerator.GetBytes(8));
        var packet = new List<byte>(header.ToByteArray());
        packet.AddRange(_crypto.Encrypt([.. body], header.Helper));
        var crc = CRC16.CalculateCrc16([.. packet], packet.Count);
        packet.Add((byte)(crc & 0xFF));
        packet.Add((byte)(crc >> 8));
        return [.. packet];
    }
}
