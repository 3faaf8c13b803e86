/*
 * Runs a session with one panel over a remote service and driver. Begin stores them, each Process
 * call either makes the first connection or pings the device and tracks loss and recovery, and End
 * drops them. The first connection reads the full configuration into the shared device context and
 * reloads every sub-service from it; if the application does not answer, the bootloader is tried
 * instead. Writing, saving and loading configurations, reading the TM key and the journal, and the
 * firmware update all work on the same context and the same connection flags. Results reach the
 * page through Action callbacks, each invoked only when set.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using ConfigurationFiles;
using DAL.Contexts.Interfaces;
using DAL.Models.Configuration;
using DAL.Models.Journal;
using Remote.Drivers.Interfaces;
using Remote.Protocol;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using Remote.Services.Interfaces;

namespace BL.Services;

public class DeviceService : IDeviceService
{
    /// <summary>
    /// Number of tries to reach the bootloader after a reboot to loader; the first connection in
    /// Connect tries it only once.
    /// </summary>
    private const int BootloaderConnectAttempts = 10;

    private readonly IDeviceContext _context;
    /// <summary>
    /// Set by Begin and cleared by End. While either is null, every operation that talks to the
    /// panel returns early or reports no connection.
    /// </summary>
    private IRemoteService? _remote;
    private IRemoteDriver? _driver;

    public IZoneService ZoneService { get; }
    public IAreaService AreaService { get; }
    public IEthernetService EthernetService { get; }
    public IGsmService GsmService { get; }
    public IPcnService PcnService { get; }
    public IKeyService KeyService { get; }
    public IJournalService JournalService { get; }
    public IManufactureService ManufactureService { get; }
    public IDeviceInfoService DeviceInfoService { get; }
    public IInternalLogicService InternalLogicService { get; }
    public IFlasherService FlasherService { get; }
    /// <summary>
    /// Set when the panel rejects the password, and cleared by Begin.
    /// </summary>
    public bool IsCloseConnectionRequest { get; set; }

    /// <summary>
    /// Sent with every application-mode connection check.
    /// </summary>
    public string Password { get; set; } = string.Empty;

    /// <summary>
    /// Established means the first read, or the bootloader answer, succeeded. IsConnected follows
    /// the last ping, so it can drop and return while Established stays true.
    /// </summary>
    public bool IsConnectionEstablished { get; private set; }
    public bool IsConnected { get; private set; }
    public bool IsTypeBootloader { get; private set; }

    /// <summary>
    /// Callbacks to the page; every invocation uses ?., so a handler that is not set is skipped.
    /// </summary>
    public Action ConnectionEstablished { get; set; }
    public Action ConnectionLost { get; set; }
    public Action ConnectionRestored { get; set; }
    public Action RefreshRequest { get; set; }
    public Action<string> UpdatesStatusChanged { get; set; }
    public Action<int> GetJournalProgressChanged { get; set; }
    public Action<int> ConnectAndWriteProgressChanged { get; set; }
    public Action<(string Message, bool IsError)> OnWriteProgramm { get; set; }
    public Action<(string Message, bool IsError)> OnFirmwareUpdate { get; set; }

    /// <summary>
    /// All sub-services share the one context. The lambdas read RefreshRequest when they run, so a
    /// handler set after construction is still reached. IsPcnUsed is copied from the context only
    /// once, here.
    /// </summary>
    public DeviceService(IDeviceContext context)
    {
        _context = context;
        ZoneService = new ZoneService(context);
        AreaService = new AreaService(context, ZoneService);
        EthernetService = new EthernetService(context);
        GsmService = new GsmService(context);
        PcnService = new PcnService(context);
        KeyService = new KeyService(context);
        JournalService = new JournalService(context) { MonitoringRefreshRequest = () => RefreshRequest?.Invoke() };
        ManufactureService = new ManufactureService(context);
        DeviceInfoService = new DeviceInfoService(context) { IsPcnUsed = context.PcnConfig.IsUsed, RefreshRequest = () => RefreshRequest?.Invoke() };
        InternalLogicService = new InternalLogicService(context);
        FlasherService = new FlasherService(context) { FlasherRemoteInfo = context.FlasherRemoteInfo.ToViewModel() };
        FlasherService.LoadFromContext();
    }

    /// <summary>
    /// Services in the order their edits go into the context: PcnService writes its end points into the models
    /// that EthernetService and GsmService replace, so it comes after them
    /// </summary>
    private IContextItem[] ContextItems =>
        [ZoneService, AreaService, EthernetService, GsmService, PcnService, KeyService, ManufactureService, InternalLogicService];

    /// <summary>
    /// Starts a session without touching the context; the flags are cleared so that the next
    /// Process call runs Connect.
    /// </summary>
    public void Begin(IRemoteService remoteService, IRemoteDriver driver)
    {
        _remote = remoteService;
        _driver = driver;
        IsConnectionEstablished = false;
        IsConnected = false;
        IsTypeBootloader = false;
        IsCloseConnectionRequest = false;
    }

    /// <summary>
    /// Also stops journal monitoring, since Process no longer polls once the remote is dropped.
    /// </summary>
    public void End()
    {
        _remote = null;
        _driver = null;
        IsConnectionEstablished = false;
        IsConnected = false;
        IsTypeBootloader = false;
        JournalService.EndMonitoring();
    }

    /// <summary>
    /// Replaces the context with an empty configuration. FlasherService is reloaded separately
    /// because LoadServices only refreshes its remote info.
    /// </summary>
    public void Reset()
    {
        _context.Init(new DeviceConfigurationModel());
        LoadServices();
        FlasherService.LoadFromContext();
    }

    /// <summary>
    /// Called repeatedly. Until the connection is established it tries Connect; after that it pings
    /// in the matching mode and raises ConnectionLost or ConnectionRestored only when IsConnected
    /// changes. messages is never null and stays empty unless Connect adds an error.
    /// </summary>
    public void Process(out List<string> messages)
    {
        messages = [];
        if (_remote == null || _driver == null)
        {
            return;
        }

        if (!IsConnectionEstablished)
        {
            Connect(_remote, _driver, messages);
            return;
        }

        // Pings in the mode the session was established in.
        var result = IsTypeBootloader
            ? _remote.IsBootloaderConnected(_driver, out _, out _)
            : _remote.IsDeviceConnected(_driver, Password, out _);
        if (result != RequestResult.Success)
        {
            if (IsConnected)
            {
                IsConnected = false;
                ConnectionLost?.Invoke();
            }

            return;
        }

        if (!IsConnected)
        {
            IsConnected = true;
            ConnectionRestored?.Invoke();
        }

        // In bootloader mode only the ping runs; the journal and device info are polled for the
        // application alone.
        if (IsTypeBootloader)
        {
            return;
        }

        MonitorJournal();
        DeviceInfoService.Process(_remote, _driver);
    }

    /// <summary>
    /// A wrong password ends the attempt and requests closing. Success reads the device, and any
    /// other result falls back to a single bootloader try. If reading fails the flags stay clear,
    /// so the next Process call retries.
    /// </summary>
    private void Connect(IRemoteService remote, IRemoteDriver driver, List<string> messages)
    {
        var result = remote.IsDeviceConnected(driver, Password, out var message);
        if (result == RequestResult.WrongPassword)
        {
            messages.Add(message);
            IsCloseConnectionRequest = true;
            return;
        }

        if (result == RequestResult.Success)
        {
            if (!ReadDevice(remote, driver, messages))
            {
                return;
            }

            IsTypeBootloader = false;
        }
        else if (!ConnectBootloader(remote, driver, 1))
        {
            return;
        }

        // Also reached after a bootloader connect, which has already set these flags;
        // ConnectionEstablished is raised only here.
        IsConnectionEstablished = true;
        IsConnected = true;
        ConnectionEstablished?.Invoke();
    }

    /// <summary>
    /// A try counts only with a success and non-empty data. On success it stores the decoded
    /// flasher info and switches to bootloader mode.
    /// </summary>
    private bool ConnectBootloader(IRemoteService remote, IRemoteDriver driver, int attempts)
    {
        for (int i = 0; i < attempts; i++)
        {
            if (remote.IsBootloaderConnected(driver, out var data, out _) == RequestResult.Success && data.Length != 0)
            {
                ReadFlasherInfo(data);
                FlasherService.FlasherRemoteInfo = _context.FlasherRemoteInfo.ToViewModel();
                IsTypeBootloader = true;
                IsConnectionEstablished = true;
                IsConnected = true;
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Reads the configuration, the flasher info, the list of context items and then each item, one
    /// request at a time, and finally syncs the clock. Progress with 3 items is 0, then 25, 50, 75,
    /// and 100 once the services are loaded; the +1 keeps the last step for the end.
    /// </summary>
    private bool ReadDevice(IRemoteService remote, IRemoteDriver driver, List<string> messages)
    {
        ConnectAndWriteProgressChanged?.Invoke(0);
        var result = remote.GetDeviceConfiguration(driver, out var devConfig, out var flasherInfo, out var answerMessages);
        if (result == RequestResult.Success)
        {
            _context.Init(devConfig);
            ReadFlasherInfo(flasherInfo);
            result = remote.GetContextInfo(driver, out var contextInfo, out answerMessages);
            // If the context list fails, the loop is skipped and result keeps the failure.
            var items = result == RequestResult.Success ? contextInfo.ContextItems : [];
            for (int i = 0; i < items.Count && result == RequestResult.Success; i++)
            {
                result = remote.GetContext(driver, [items[i].Type], out var templates, out answerMessages);
                PutTemplates(templates);
                ConnectAndWriteProgressChanged?.Invoke((i + 1) * 100 / (items.Count + 1));
            }
        }

        if (result == RequestResult.Success)
        {
            result = remote.SyncDateTime(driver, DateTime.Now, out var message);
            // An empty message gives an empty list, so ToText falls back to the result's text.
            answerMessages = message == string.Empty ? [] : [message];
        }

        if (result != RequestResult.Success)
        {
            messages.Add(ToText(result, answerMessages.FirstOrDefault() ?? string.Empty));
            return false;
        }

        // Services are reloaded only after every step has succeeded.
        LoadServices();
        ConnectAndWriteProgressChanged?.Invoke(100);
        return true;
    }

    /// <summary>
    /// The bootloader header is decoded first and returns the remaining words. The firmware header
    /// is decoded from them only when a bootloader exists.
    /// </summary>
    private void ReadFlasherInfo(ushort[] data)
    {
        var info = new FlasherRemoteInfoModel();
        var rest = info.BootloaderInfo.FromUshortArray(data);
        if (info.BootloaderInfo.IsExist)
        {
            info.FirmwareInfo.FromByteArray(ParameterStruct.UShortArrayToByteArray(rest));
        }

        _context.FlasherRemoteInfo = info;
    }

    /// <summary>
    /// Each template is decoded into the configuration of the same type; templates with no matching
    /// configuration are ignored.
    /// </summary>
    private void PutTemplates(List<TemplateConfig> templates)
    {
        foreach (var template in templates)
        {
            _context.Configurations.FirstOrDefault(c => c.Type == template.Type)?.FromUshortArray(template.Data);
        }
    }

    /// <summary>
    /// Pushes each service's edits into the context first, so the templates hold what the user
    /// changed. Used for both writing and saving.
    /// </summary>
    private List<TemplateConfig> GetTemplates()
    {
        foreach (var item in ContextItems)
        {
            item.UpdateContext();
        }

        return [.. _context.Configurations.Select(c => new TemplateConfig { Type = c.Type, Data = c.ToUshortArray() })];
    }

    /// <summary>
    /// JournalService, DeviceInfoService and FlasherService are not context items, so they are
    /// refreshed here after the loop.
    /// </summary>
    private void LoadServices()
    {
        foreach (var item in ContextItems)
        {
            item.LoadFromContext();
        }

        JournalService.LoadFromContext();
        DeviceInfoService.Update();
        FlasherService.FlasherRemoteInfo = _context.FlasherRemoteInfo.ToViewModel();
        RefreshRequest?.Invoke();
    }

    /// <summary>
    /// Refused in bootloader mode. BeginWrite, one WriteContextItem per template and EndWrite run
    /// in that order, and the sequence stops at the first failure, so EndWrite is sent only if
    /// every item was written.
    /// </summary>
    public void WriteConfiguration()
    {
        if (_remote == null || _driver == null || !IsConnectionEstablished || IsTypeBootloader)
        {
            OnWriteProgramm?.Invoke(("Нет соединения с устройством.", true));
            return;
        }

        var templates = GetTemplates();
        var result = _remote.BeginWrite(_driver, templates, out var message);
        for (int i = 0; i < templates.Count && result == RequestResult.Success; i++)
        {
            result = _remote.WriteContextItem(_driver, templates[i], out message);
            ConnectAndWriteProgressChanged?.Invoke((i + 1) * 100 / (templates.Count + 1));
        }

        if (result == RequestResult.Success)
        {
            result = _remote.EndWrite(_driver, out message);
        }

        if (result != RequestResult.Success)
        {
            OnWriteProgramm?.Invoke((ToText(result, message), true));
            return;
        }

        ConnectAndWriteProgressChanged?.Invoke(100);
        OnWriteProgramm?.Invoke(("Конфигурация записана.", false));
    }

    /// <summary>
    /// Success is judged by a non-empty byte array; errorMessage comes from the file writer.
    /// </summary>
    public bool SaveConfiguration(out byte[] data, out string errorMessage)
    {
        data = new ConfigurationFile().ToByteArray(GetTemplates(), FileType.DeviceConfiguration, _context.DeviceConfiguration, out errorMessage);
        return data.Length != 0;
    }

    /// <summary>
    /// With no device connected, the file's device configuration replaces the context. While
    /// connected, the device's own configuration stays, and only templates whose type it has are
    /// applied.
    /// </summary>
    public bool LoadConfiguration(byte[] data, out string errorMessage)
    {
        var file = new ConfigurationFile();
        if (!file.FromByteArray(data, out errorMessage))
        {
            return false;
        }

        if (!IsConnectionEstablished)
        {
            _context.Init(file.DeviceConfiguration);
        }

        PutTemplates(file.Templates);
        LoadServices();
        return true;
    }

    /// <summary>
    /// The TM settings from KeyService go out first. The key is read only if that succeeded, and it
    /// is stored in KeyService only when both steps succeed.
    /// </summary>
    public bool GetTmKey(out string keyCode, out string errorMessage)
    {
        keyCode = string.Empty;
        if (!IsApplicationConnected(out errorMessage))
        {
            return false;
        }

        // The null-forgiving operators rely on IsApplicationConnected having checked both fields.
        var result = _remote!.SetTmSettings(_driver!, KeyService.GetTouchMemorySettings(), out errorMessage);
        if (result == RequestResult.Success)
        {
            result = _remote.GetTmKey(_driver!, out var code, out errorMessage);
            keyCode = KeyService.ConvertByteArrayToHexString(code);
        }

        if (result != RequestResult.Success)
        {
            errorMessage = ToText(result, errorMessage);
            return false;
        }

        KeyService.KeyCode = keyCode;
        return true;
    }

    /// <summary>
    /// Only the journal head is decoded, giving counts and positions but no messages.
    /// </summary>
    public bool GetJournalInfo(out JournalModel info, out string errorMessage)
    {
        info = new JournalModel();
        if (!IsApplicationConnected(out errorMessage))
        {
            return false;
        }

        var result = _remote!.GetJournalInfo(_driver!, out var data, out errorMessage);
        if (result != RequestResult.Success)
        {
            errorMessage = ToText(result, errorMessage);
            return false;
        }

        info.HeadFromUshortArray(data);
        return true;
    }

    /// <summary>
    /// Stops monitoring, then reads all messages in chunks of MaxMessagesInRequest. With 250
    /// messages and chunks of 100, offsets 0, 100 and 200 read 100, 100 and 50 and report 40, 80
    /// and 100. With no messages the loop is skipped, so total is never used as a divisor.
    /// </summary>
    public bool GetJournal(out string errorMessage)
    {
        JournalService.EndMonitoring();
        if (!GetJournalInfo(out var info, out errorMessage))
        {
            return false;
        }

        var total = (int)info.NumOfMessages;
        GetJournalProgressChanged?.Invoke(0);
        for (int offset = 0; offset < total; offset += info.MaxMessagesInRequest)
        {
            if (!ReadJournal(info, offset, Math.Min(info.MaxMessagesInRequest, total - offset), out errorMessage))
            {
                return false;
            }

            GetJournalProgressChanged?.Invoke(Math.Min(offset + info.MaxMessagesInRequest, total) * 100 / total);
        }

        // The journal goes into the context only after every chunk has arrived; a failure leaves
        // the old journal in place and monitoring stopped.
        _context.Journal = info;
        JournalService.LoadFromContext();
        GetJournalProgressChanged?.Invoke(100);
        // Monitoring starts from a new model that holds only the head counters of what was just
        // read.
        JournalService.BeginMonitoring(new JournalModel { MaxNumOfMessages = info.MaxNumOfMessages, NumOfMessages = info.NumOfMessages, Front = info.Front, Tail = info.Tail });
        return true;
    }

    /// <summary>
    /// Appends to the given journal, which during monitoring is the context's journal.
    /// </summary>
    private bool ReadJournal(JournalModel journal, int offset, int numOfMessages, out string errorMessage)
    {
        var result = _remote!.GetJournalData(_driver!, offset, numOfMessages, out var data, out errorMessage);
        if (result != RequestResult.Success)
        {
            errorMessage = ToText(result, errorMessage);
            return false;
        }

        journal.AddMessages(data);
        return true;
    }

    /// <summary>
    /// Runs on each successful application ping. It reads only the range JournalService reports as
    /// new, stops at the first failed chunk, and reloads the service and requests a refresh even if
    /// not every chunk arrived.
    /// </summary>
    private void MonitorJournal()
    {
        if (!JournalService.IsMonitoringMode || !GetJournalInfo(out var info, out _)
            || !JournalService.IsMonitoringRequest(info, out var offset, out var numOfMessages))
        {
            return;
        }

        for (int i = 0; i < numOfMessages; i += _context.Journal.MaxMessagesInRequest)
        {
            if (!ReadJournal(_context.Journal, offset + i, Math.Min(_context.Journal.MaxMessagesInRequest, numOfMessages - i), out _))
            {
                break;
            }
        }

        JournalService.LoadFromContext();
        JournalService.MonitoringRefreshRequest?.Invoke();
    }

    /// <summary>
    /// Needs a selected file and a session. From the application it reboots to the loader and tries
    /// the bootloader up to BootloaderConnectAttempts times. Pages are sent until the file is
    /// finished or the device rejects one, and the file state is reset on both paths.
    /// </summary>
    public void UpdateFirmware()
    {
        var fwFileService = FlasherService.FwFileService;
        if (!fwFileService.IsFileExist)
        {
            OnFirmwareUpdate?.Invoke(("Файл прошивки не выбран.", true));
            return;
        }

        if (_remote == null || _driver == null || !IsConnectionEstablished)
        {
            OnFirmwareUpdate?.Invoke(("Нет соединения с устройством.", true));
            return;
        }

        if (!IsTypeBootloader)
        {
            if (_remote.RebootToLoader(_driver, out var message) != RequestResult.Success)
            {
                OnFirmwareUpdate?.Invoke((message == string.Empty ? "Устройство не перешло в режим загрузчика." : message, true));
                return;
            }

            // Cleared before the bootloader connect, which sets it again on success.
            IsConnectionEstablished = false;
            if (!ConnectBootloader(_remote, _driver, BootloaderConnectAttempts))
            {
                OnFirmwareUpdate?.Invoke(("Загрузчик не отвечает.", true));
                return;
            }
        }

        FlasherService.IsUpdateStarted = true;
        fwFileService.Begin();
        var result = _remote.BeginFirmwareUpdate(_driver, fwFileService.FwFile.FirmwareInfoHeader.ToByteArray(), out var answer, out var error);
        // A transport success still fails when FlasherService rejects the answer.
        var isSuccess = result == RequestResult.Success && FlasherService.IsStarted(answer);
        while (isSuccess && !fwFileService.IsFinished)
        {
            result = _remote.SendUpdateData(_driver, fwFileService.GetDataToHost(), out answer, out error);
            isSuccess = result == RequestResult.Success && FlasherService.IsPageProcessed(answer);
            FlasherService.Status = $"Записано страниц: {fwFileService.CurrentPageIndex} из {fwFileService.FwFile.DataHeader.NumOfPages}.";
            UpdatesStatusChanged?.Invoke(FlasherService.Status);
        }

        fwFileService.Reset();
        FlasherService.IsUpdateStarted = false;
        if (!isSuccess)
        {
            // A failed request gives the transport text; a rejected answer gives
            // FlasherService.ErrorMessage.
            error = result != RequestResult.Success ? ToText(result, error) : FlasherService.ErrorMessage;
            FlasherService.Status = error;
            UpdatesStatusChanged?.Invoke(error);
            OnFirmwareUpdate?.Invoke((error, true));
            return;
        }

        FlasherService.Status = "Обновление завершено.";
        UpdatesStatusChanged?.Invoke(FlasherService.Status);
        // Both flags are cleared, so the next Process call runs Connect and reads the device from
        // scratch.
        IsConnectionEstablished = false;
        IsTypeBootloader = false;
        OnFirmwareUpdate?.Invoke(("Прошивка обновлена.", false));
    }

    /// <summary>
    /// True only for an application-mode session; a bootloader session counts as not connected
    /// here.
    /// </summary>
    private bool IsApplicationConnected(out string errorMessage)
    {
        var isConnected = _remote != null && _driver != null && IsConnectionEstablished && !IsTypeBootloader;
        errorMessage = isConnected ? string.Empty : "Нет соединения с устройством.";
        return isConnected;
    }

    /// <summary>
    /// The panel's message, else the text of the result
    /// </summary>
    private static string ToText(RequestResult result, string message) => message == string.Empty ? ProtocolService.ToText(result) : message;

    /// <summary>
    /// Trailing NUL characters are removed from the stored serial number.
    /// </summary>
    public string GetSerialNumber() => _context.Manufacture.SerialNumber.TrimEnd('\0');

    public string GetMacAddress() => _context.Manufacture.MacAddressToString();
}
