/*
 * Turns the status, configuration and flasher models read from the device into view models for
 * display. Booleans and enums become pairs of a Russian label and a CSS class name, built by the
 * small To…String helpers at the top. The composite mappings for the ARP table, PCN info, GSM info
 * and flasher info call the per-item ToViewModel overloads in loops. They give each item a 1-based
 * id from its array position. All methods are static extension methods with no shared state;
 * callers pass in what the models lack, such as zone names, voltages and the channel counts used
 * to name endpoints.
 */
using System;
using System.Linq;
using BL.ViewModels.StatusAndInfo;
using BL.ViewModels.StatusAndInfo.Gsm;
using BL.ViewModels.StatusAndInfo.Pcn;
using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.StatusAndInfo;
using DAL.Models.StatusAndInfo.Gsm;
using DAL.Models.StatusAndInfo.Pcn;
using Features;

namespace BL.Mappings
{
    public static class StatusAndInfoMappings
    {
        /// <summary>
        /// Yes/no label for any flag; the matching colour comes from one of the three style helpers
        /// below, chosen by what "true" means for that field.
        /// </summary>
        public static string ToFlagString(this bool flag)
            => flag ? "Да" : "Нет";

        /// <summary>
        /// For flags where true is a good or notable state: true gives the success class, false
        /// gives an empty class so the value shows unstyled rather than red.
        /// </summary>
        public static string ToGuardStyleString(this bool flag)
           => flag ? "text-success" : "";

        /// <summary>
        /// For flags where true means trouble: true is coloured as danger and false as success, so
        /// both states are always coloured.
        /// </summary>
        public static string ToAlarmStyleString(this bool flag)
           => flag ? "text-danger" : "text-success";

        /// <summary>
        /// Like the alarm style but milder: true gives the warning class, false the success class.
        /// </summary>
        public static string ToWarningStyleString(this bool flag)
           => flag ? "text-warning" : "text-success";

        /// <summary>
        /// Human-readable name for a power rail; any value outside the four listed falls back to
        /// the "unknown" label instead of throwing.
        /// </summary>
        public static string ToChannelString(this PowerChannel channel)
            => channel switch
            {
                PowerChannel.Dc5V => "DC-DC 5В",
                PowerChannel.Dc12V => "DC-DC 12В",
                PowerChannel.Power => "Блок питания",
                PowerChannel.BackupBattery => "Аккумулятор",
                _ => "Неизвестно",
            };

        /// <summary>
        /// Label for the PCN channel's main status; unlisted values get the "unknown" label.
        /// </summary>
        public static string ToPcnStatusString(this PcnChannelStatus status)
          => status switch
          {
              PcnChannelStatus.Test => "Тест",
              PcnChannelStatus.Normal => "Нормальный",
              PcnChannelStatus.Malfunction => "Неисправен",
              PcnChannelStatus.Uninitialized => "Не инициализирован",
              _ => "Неизвестно",
          };

        /// <summary>
        /// Label for the detailed PCN channel state. Unlisted values show a generic error label
        /// with the raw numeric code, read through Convert.ToUInt16; for example, a value of 42
        /// reads as the error label followed by (42). Convert.ToUInt16 throws OverflowException if
        /// the enum's value falls outside the ushort range.
        /// </summary>
        public static string ToPcnExpStatusString(this PcnChannelExpStatus status)
           => status switch
           {
               PcnChannelExpStatus.UnknownError => "Неизвестно",
               PcnChannelExpStatus.NotUsed => "Не используется",
               PcnChannelExpStatus.DataTransfer => "Передача данных",
               PcnChannelExpStatus.Reserving => "Ререзрвирование",
               PcnChannelExpStatus.Waiting => "Ожидание",
               PcnChannelExpStatus.OtherError => "Прочие ошибки",
               PcnChannelExpStatus.ConfigError => "Ошибка конфигурации",
               PcnChannelExpStatus.InitializeError => "Ошибка инициализации",
               PcnChannelExpStatus.IpError => "Ошибка IP-адреса",
               PcnChannelExpStatus.NotConnected => "Кабель не подключен",
               PcnChannelExpStatus.DhcpWorkError => "Ошибка работы с DHCP",
               PcnChannelExpStatus.SimCardError => "Ошибка SIM-карты",
               PcnChannelExpStatus.SimPinError => "Ошибка PIN-кода",
               PcnChannelExpStatus.NetworkError => "Ошибка сети",
               PcnChannelExpStatus.NetworkRegistrationError => "Ошибка регистрации в сети",
               PcnChannelExpStatus.NetworkSingnalError => "Ошибка сигнала сети",
               PcnChannelExpStatus.NoResponseError => "Нет ответа от ПЦН",
               _ => $"Ошибка ({Convert.ToUInt16(status)})",
           };

        /// <summary>
        /// Only the three working states are green. UnknownError and NotUsed stay unstyled, and
        /// every other value, including unlisted ones, is red, so new error codes show as errors by
        /// default.
        /// </summary>
        public static string ToPcnExpStatusStyleString(this PcnChannelExpStatus status)
            => status switch
            {
                PcnChannelExpStatus.UnknownError => "",
                PcnChannelExpStatus.NotUsed => "",
                PcnChannelExpStatus.DataTransfer => "text-success",
                PcnChannelExpStatus.Reserving => "text-success",
                PcnChannelExpStatus.Waiting => "text-success",
                _ => "text-danger",
            };

        /// <summary>
        /// Colour for the main channel status. Uninitialized stays unstyled, while any unlisted
        /// value falls to danger rather than to a neutral class.
        /// </summary>
        public static string ToPcnStatusStyleString(this PcnChannelStatus status)
            => status switch
            {
                PcnChannelStatus.Test => "text-info",
                PcnChannelStatus.Normal => "text-success",
                PcnChannelStatus.Malfunction => "text-warning",
                PcnChannelStatus.Uninitialized => "",
                _ => "text-danger",
            };

        /// <summary>
        /// PowerOnPulse and PowerOnWait share one label, so the UI shows both start-up phases as a
        /// single state.
        /// </summary>
        public static string ToGsmModuleStatusString(this GsmModuleStatus status)
             => status switch
             {
                 GsmModuleStatus.Off => "Выключен",
                 GsmModuleStatus.PowerOnStart => "Включение",
                 GsmModuleStatus.PowerSupplyCheck => "Проверка питания",
                 GsmModuleStatus.PowerOnPulse => "Запуск",
                 GsmModuleStatus.PowerOnWait => "Запуск",
                 GsmModuleStatus.On => "Включен",
                 GsmModuleStatus.PowerOffStart => "Выключение",
                 GsmModuleStatus.PowerSupplyError => "Ошибка питания",
                 GsmModuleStatus.ReadyToOff => "Готов к выключению",
                 _ => "Неизвестно",
             };

        /// <summary>
        /// All transitional power states use the info class. ReadyToOff is a warning, Off and
        /// PowerSupplyError are danger, and unlisted values get an empty class.
        /// </summary>
        public static string ToGsmModuleStatusStyleString(this GsmModuleStatus status)
            => status switch
            {
                GsmModuleStatus.Off => "text-danger",
                GsmModuleStatus.PowerOnStart => "text-info",
                GsmModuleStatus.PowerSupplyCheck => "text-info",
                GsmModuleStatus.PowerOnPulse => "text-info",
                GsmModuleStatus.PowerOnWait => "text-info",
                GsmModuleStatus.On => "text-success",
                GsmModuleStatus.PowerOffStart => "text-info",
                GsmModuleStatus.PowerSupplyError => "text-danger",
                GsmModuleStatus.ReadyToOff => "text-warning",
                _ => "",
            };

        /// <summary>
        /// Label for a SIM slot's state; an unlisted value reads the same as GsmSimStatus.Unknown.
        /// </summary>
        public static string ToSimStatusString(this GsmSimStatus status)
           => status switch
           {
               GsmSimStatus.Unknown => "Неизвестно",
               GsmSimStatus.Norm => "Норма",
               GsmSimStatus.SimPinError => "Ошибка PIN-кода",
               GsmSimStatus.SearchingNetwork => "Поиск сети",
               GsmSimStatus.SimInitError => "Ошибка инициализации",
               GsmSimStatus.SimInitTimeouterror => "Таймаут инициализации",
               GsmSimStatus.SimRegNetworkError => "Ошибка регистрации в сети",
               GsmSimStatus.SimInit => "Инициализация",
               GsmSimStatus.SimEmpty => "Нет сим карты",
               GsmSimStatus.SimConnectError => "Ошибка связи",
               GsmSimStatus.SimTestContextInitError => "Ошибка инициализации контекста",
               GsmSimStatus.SimNetworkLost => "Потеря сигнала",
               GsmSimStatus.SimServiceError => "Ошибка сервиса",
               GsmSimStatus.SimPukError => "Ошибка PUK-кода",
               GsmSimStatus.SimPowerError => "Ошибка питания",
               GsmSimStatus.Searchingtimeout => "Таймаут сети",
               _ => "Неизвестно",
           };

        /// <summary>
        /// Only five states avoid red: Norm is green, the two in-progress states are info, Unknown
        /// and SimEmpty are warnings. Every other value, including any status added to the enum
        /// later, maps to danger.
        /// </summary>
        public static string ToSimStatusStyleString(this GsmSimStatus status)
            => status switch
            {
                GsmSimStatus.Unknown => "text-warning",
                GsmSimStatus.Norm => "text-success",
                GsmSimStatus.SearchingNetwork => "text-info",
                GsmSimStatus.SimInit => "text-info",
                GsmSimStatus.SimEmpty => "text-warning",
                _ => "text-danger",
            };

        /// <summary>
        /// Zone name and measured voltage come from the caller because the zone model does not
        /// carry them. The id is the 0-based position plus one. The zone's overall status label and
        /// colour come from ToStatusString/ToStyleString on its status, which are defined outside
        /// this class. Entry and exit delays are shown in milliseconds and voltage in millivolts,
        /// each with a unit suffix.
        /// </summary>
        public static ZoneStatusViewModel ToViewModel(this ZoneStatusModel zone, ushort voltage, int index, string name)
            => new()
            {
                Id = index + 1,
                Name = name,
                Status = (zone.CurrentStatus.ToStatusString(), zone.CurrentStatus.ToStyleString()),
                IsOnGuard = (zone.IsOnGuard.ToFlagString(), zone.IsOnGuard.ToGuardStyleString()),
                IsInAlarm = (zone.IsInAlarm.ToFlagString(), zone.IsInAlarm.ToAlarmStyleString()),
                IsEnterTriggered = (zone.IsEnterTriggered.ToFlagString(), zone.IsEnterTriggered.ToAlarmStyleString()),
                IsForcedByArea = (zone.IsForcedByArea.ToFlagString(), zone.IsForcedByArea.ToAlarmStyleString()),
                IsTakeOnPcnPending = (zone.IsTakeOnPcnPending.ToFlagString(), zone.IsTakeOnPcnPending.ToGuardStyleString()),
                EnterTimeMs = $"{zone.EnterTimeMs} мс",
                ExitTimeMs = $"{zone.ExitTimeMs} мс",
                Voltage = $"{voltage} мВ"
            };

        /// <summary>
        /// Same 1-based id rule as zones. IsUsed and pending take-on use the guard style, so false
        /// shows unstyled rather than red.
        /// </summary>
        public static AreaStatusViewModel ToViewModel(this AreaStatusModel area, int index)
           => new()
           {
               Id = index + 1,
               Status = (area.CurrentStatus.ToStatusString(), area.CurrentStatus.ToStyleString()),
               IsOnGuard = (area.IsOnGuard.ToFlagString(), area.IsOnGuard.ToGuardStyleString()),
               IsInAlarm = (area.IsInAlarm.ToFlagString(), area.IsInAlarm.ToAlarmStyleString()),
               IsUsed = (area.IsUsed.ToFlagString(), area.IsUsed.ToGuardStyleString()),
               IsTakeOnPcnPending = (area.IsTakeOnPcnPending.ToFlagString(), area.IsTakeOnPcnPending.ToGuardStyleString())
           };

        /// <summary>
        /// The channel's display name comes from its PowerChannel enum. All thresholds and the
        /// present reading are raw millivolt numbers with a unit suffix, so the UI does no scaling.
        /// </summary>
        public static PowerChannelViewModel ToViewModel(this PowerChannelModel channel, int index)
          => new()
          {
              Id = index + 1,
              Name = channel.Channel.ToChannelString(),
              Status = (channel.Status.ToStatusString(), channel.Status.ToStyleString()),
              CurrentVoltage = $"{channel.CurrentVoltage} мВ",
              OverVoltageLimit = $"{channel.OverVoltageLimit} мВ",
              NormalVoltageLimit = $"{channel.NormalVoltageLimit} мВ",
              LowVoltageLimit = $"{channel.LowVoltageLimit} мВ",
              CriticalVoltageLimit = $"{channel.CriticalVoltageLimit} мВ",
          };

        /// <summary>
        /// Alarm-type flags use the alarm style, so false shows green. Counters are copied
        /// unchanged. The device clock counter is cast to int and converted from seconds by
        /// DateTimeConverter.
        /// </summary>
        public static DeviceStateViewModel ToViewModel(this DeviceStateModel state)
          => new()
          {
              IsOnGuard = (state.IsOnGuard.ToFlagString(), state.IsOnGuard.ToGuardStyleString()),
              IsInAlarm = (state.IsInAlarm.ToFlagString(), state.IsInAlarm.ToAlarmStyleString()),
              IsInSilentAlarm = (state.IsInSilentAlarm.ToFlagString(), state.IsInSilentAlarm.ToAlarmStyleString()),
              IsInMalfunction = (state.IsInMalfunction.ToFlagString(), state.IsInMalfunction.ToAlarmStyleString()),
              IsKeyfakeAlarm = (state.IsKeyfakeAlarm.ToFlagString(), state.IsKeyfakeAlarm.ToAlarmStyleString()),
              NumOfAlarms = state.NumOfAlarms,
              NumOfSilentAlarms = state.NumOfSilentAlarms,
              NumOfMalfunctions = state.NumOfMalfunctions,
              NumOfZonesOnGuard = state.NumOfZonesOnGuard,
              DeviceDateTime = DateTimeConverter.SecondsToDateTime((int)state.DateTimeCounter)
          };

        /// <summary>
        /// The caller supplies the id, which ToViewModel(ArpTableModel) sets to position plus one.
        /// </summary>
        public static ArpTableEndpointViewModel ToViewModel(this ArpTableEndpointModel endpoint, int id)
        {
            // The Ip and Mac arrays are not assigned here; the loops below fill the arrays the
            // view model already holds.
            ArpTableEndpointViewModel viewModel = new()
            {
                Id = id,
                LocalPort = endpoint.LocalPort,
                DestinationPort = endpoint.DestinationPort,
            };
            // Copies exactly 4 IP bytes and 8 MAC bytes element by element. Both the source and
            // target arrays must have at least those lengths, or an IndexOutOfRangeException is
            // thrown.
            for (int i = 0; i < 4; i++)
                viewModel.Ip[i] = endpoint.Ip[i];
            for (int i = 0; i < 8; i++)
                viewModel.Mac[i] = endpoint.Mac[i];
            return viewModel;
        }

        /// <summary>
        /// Each endpoint arrives as a tuple of the endpoint model and a string. The string is
        /// passed through unchanged beside the mapped endpoint.
        /// </summary>
        public static ArpTableViewModel ToViewModel(this ArpTableModel arpTable)
        {
            // EndPoints is sized to the source array, so an empty table gives an empty array;
            // subnet mask elements are widened to int one by one.
            ArpTableViewModel viewModel = new()
            {
                EndPoints = new (ArpTableEndpointViewModel, string)[arpTable.EndPoints.Length],
                SubnetMask = arpTable.SubnetMask.Select(b => (int)b).ToArray(),
                IsPcnEthUsed = arpTable.IsPcnEthUsed.ToFlagString(),
                IsStaticIp = arpTable.IsStaticIp.ToFlagString(),
                IsCableConnected = arpTable.IsCableConnected.ToFlagString(),
                IsEthError = arpTable.IsEthError.ToFlagString(),
                IsGatewayNack = arpTable.IsGatewayNack.ToFlagString(),
                IsIpError = arpTable.IsIpError.ToFlagString(),
            };
            // Endpoint ids are position plus one, so the first entry is 1.
            for (int i = 0; i < arpTable.EndPoints.Length; i++)
                viewModel.EndPoints[i] = (arpTable.EndPoints[i].Item1.ToViewModel(i + 1), arpTable.EndPoints[i].Item2);
            return viewModel;
        }

        /// <summary>
        /// Three feature flags use the guard style, so a disabled feature shows unstyled. Name and
        /// version strings are copied as they are, and every count or index is turned into its
        /// decimal string.
        /// </summary>
        public static DeviceConfigurationViewModel ToViewModel(this DeviceConfigurationModel config)
          => new()
          {
              StructureVersion = config.StructureVersion.ToString(),
              IsPcnUsed = (config.IsPcnUsed.ToFlagString(), config.IsPcnUsed.ToGuardStyleString()),
              IsGsmUsed = (config.IsGsmUsed.ToFlagString(), config.IsGsmUsed.ToGuardStyleString()),
              IsEthernetUsed = (config.IsEthernetUsed.ToFlagString(), config.IsEthernetUsed.ToGuardStyleString()),
              Version = config.Version,                                                                          
              DeviceName = config.DeviceName,                                                                     
              PcnName = config.PcnName,                                                                        
              NumOfEthChannels = config.NumOfEthChannels.ToString(),                                                           
              NumOfGsmModules = config.NumOfGsmModules.ToString(),                                                             
              NumOfSimPerModule = config.NumOfSimPerModule.ToString(),                                                           
              NumOfChannelsPerSim = config.NumOfChannelsPerSim.ToString(),                                                        
              TamperZoneIndex = config.TamperZoneIndex.ToString(),                                                             
              AckButtonIndex = config.AckButtonIndex.ToString(),                                                              
              NumOfZoneInputs = config.NumOfZoneInputs.ToString(),                                                             
              NumOfZones = config.NumOfZones.ToString(),                                                                 
              NumOfAreas = config.NumOfAreas.ToString(),                                                                
              NumOfRelays = config.NumOfRelays.ToString(),                                                               
              NumOfUserKeys = config.NumOfUserKeys.ToString(),                                                             
              NumOfPoliceKeys = config.NumOfPoliceKeys.ToString(),                                                            
              NumOfMonterKeys = config.NumOfMonterKeys.ToString(),                                                             
              NumOfEndpoints = config.NumOfEndpoints.ToString(),                                                              
          };

        /// <summary>
        /// The caller provides the id and the endpoint name, which ToViewModel(PcnInfoModel) works
        /// out from the channel's endpoint type.
        /// </summary>
        public static PcnChannelInfoViewModel ToViewModel(this PcnChannelInfoModel model, int id, string name)
        {
            // A nonzero retry count is highlighted as a warning; zero stays unstyled. The two
            // status enums each take their label and colour from their own helper pair.
            return new()
            {
                Id = id,
                Name = name,
                IsSuspended = (model.IsSuspended.ToFlagString(), model.IsSuspended.ToWarningStyleString()),
                NumOfRetries = (model.NumOfRetries.ToString(), model.NumOfRetries > 0 ? "text-warning" : ""),
                Status = (model.Status.ToPcnStatusString(), model.Status.ToPcnStatusStyleString()),
                ExpStatus = (model.ExpStatus.ToPcnExpStatusString(), model.ExpStatus.ToPcnExpStatusStyleString()),
                NumOfTimeouts = (int)model.NumOfTimeouts,
                NumOfPackets = (int)model.NumOfPackets,
            };
        }

        /// <summary>
        /// The three counts are needed only to turn endpoint values into names through
        /// ArpTableModel.GetEpName, both for the current channel and for each channel below.
        /// </summary>
        public static PcnInfoViewModel ToViewModel(this PcnInfoModel model, int numOfSimCards, int numOfChannelsPerSim, int numOfEthChannels)
        {
            // Not-ready flags are negated before styling. For example, IsGsmReadyToUse = false
            // gives !false = true and so the warning class, while true gives success. The
            // hardware-ready flags use the alarm style the same way: not ready shows red.
            PcnInfoViewModel viewModel = new()
            {
                CurrentChannel = ArpTableModel.GetEpName(model.CurrentChannel, numOfSimCards, numOfChannelsPerSim, numOfEthChannels),
                NumOfConnectionLost = model.NumOfConnectionLost,
                NumOfTimeout = model.NumOfTimeout,
                IsQueueNotEmpty = model.IsQueueNotEmpty,
                Sequence = (int)model.Sequence,
                OnlineTime = (int)model.Online,
                TimeToTest = (int)model.TimeToTest,
                IsOnline = (model.IsOnline.ToFlagString(), model.IsOnline.ToGuardStyleString()),
                IsBusy = (model.IsBusy.ToFlagString(), model.IsBusy.ToWarningStyleString()),
                IsGsmReadyToUse = (model.IsGsmReadyToUse.ToFlagString(), (!model.IsGsmReadyToUse).ToWarningStyleString()),
                IsRepeatRequest = (model.IsRepeatRequest.ToFlagString(), model.IsRepeatRequest.ToWarningStyleString()),
                IsEthHwReady = (model.IsEthHwReady.ToFlagString(), (!model.IsEthHwReady).ToAlarmStyleString()),
                IsGsmHwReady = (model.IsGsmHwReady.ToFlagString(), (!model.IsGsmHwReady).ToAlarmStyleString()),
                Channels = new PcnChannelInfoViewModel[model.NumOfChannels]
            };
            // The channel array is sized by model.NumOfChannels, not by model.Channels.Length.
            // Only that many entries are mapped, and model.Channels must hold at least that many
            // or indexing throws. Channel ids are position plus one.
            for (int i = 0; i < viewModel.Channels.Length; i++)
                viewModel.Channels[i] = model.Channels[i].ToViewModel(i + 1, ArpTableModel.GetEpName(model.Channels[i].EpType, numOfSimCards, numOfChannelsPerSim, numOfEthChannels));

            return viewModel;
        }

        /// <summary>
        /// Plain flags are passed through as booleans; only the two error flags and the status get
        /// label/colour pairs. AuthType is shown through its ToString name.
        /// </summary>
        public static GsmSimInfoViewModel ToViewModel(this GsmSimInfoModel model, int id)
        {
            return new()
            {
                Id = id,
                IsUsed = model.IsUsed,
                IsForPcn = model.IsForPcn,
                IsSocketsUsed = model.IsSocketsUsed,
                IsCommunicationError = (model.IsCommunicationError.ToFlagString(), model.IsCommunicationError.ToAlarmStyleString()),
                IsModuleInitError = (model.IsModuleInitError.ToFlagString(), model.IsModuleInitError.ToAlarmStyleString()),
                Status = (model.Status.ToSimStatusString(), model.Status.ToSimStatusStyleString()),
                AuthType = model.AuthType.ToString(),
            };
        }

        public static GsmModuleInfoViewModel ToViewModel(this GsmModuleInfoModel model, int id)
        {
            // SignalStrengthPercent is not set in the initializer; it is filled after the SIM loop
            // once its colour is chosen.
            GsmModuleInfoViewModel viewModel = new()
            {
                Id = id,
                CurrentSimIndex = model.CurrentSimIndex,
                IsUsed = model.IsUsed,
                IsForPcn = model.IsForPcn,
                SignalStrengthRaw = model.SignalStrengthRaw,
                Revision = model.Revision,
                LocalIp = String.Join(".", model.LocalIp),
                Status = (model.Status.ToGsmModuleStatusString(), model.Status.ToGsmModuleStatusStyleString()),
                Sim = new GsmSimInfoViewModel[model.Sim.Length]
            };
            // SIM ids are 1-based positions within this module, so each module's SIMs number from
            // 1 again.
            for (int i = 0; i < viewModel.Sim.Length; i++)
                viewModel.Sim[i] = model.Sim[i].ToViewModel(i + 1);

            // Colour thresholds are strict: above 70 is green, 41 to 70 is warning, 40 or less is
            // danger. For example, 70 is a warning and 71 is green.
            if (model.SignalStrengthPercent > 70)
                viewModel.SignalStrengthPercent = (model.SignalStrengthPercent.ToString(), "text-success");
            else if (model.SignalStrengthPercent > 40)
                viewModel.SignalStrengthPercent = (model.SignalStrengthPercent.ToString(), "text-warning");
            else
                viewModel.SignalStrengthPercent = (model.SignalStrengthPercent.ToString(), "text-danger");

            return viewModel;
        }

        /// <summary>
        /// Top of the GSM chain: each module is mapped with id position plus one, and each module
        /// maps its own SIMs in turn.
        /// </summary>
        public static GsmInfoViewModel ToViewModel(this GsmInfoModel model)
        {
            GsmInfoViewModel viewModel = new()
            {
                IsUsed = model.IsUsed,
                IsPcnMode = model.IsPcnMode,
                GsmModuleInfo = new GsmModuleInfoViewModel[model.GsmModuleInfo.Length]
            };
            for (int i = 0; i < viewModel.GsmModuleInfo.Length; i++)
                viewModel.GsmModuleInfo[i] = model.GsmModuleInfo[i].ToViewModel(i + 1);

            return viewModel;
        }

        #region Flasher

        /// <summary>
        /// The version string comes from the model's GetVersion rather than from a stored field;
        /// existence flag, name and build date are copied.
        /// </summary>
        public static BootloaderViewModel ToViewModel(this BootloaderInfoModel model)
            => new()
            {
                IsExist = model.IsExist,
                Version = model.GetVersion(),
                BootloaderName = model.BootloaderName,
                BuildDate = model.BuildDate,
            };
        /// <summary>
        /// Mirrors the bootloader mapping for the firmware header, with the version again taken
        /// from GetVersion.
        /// </summary>
        public static FirmwareInfoHeaderViewModel ToViewModel(this FirmwareInfoHeaderModel model)
        => new()
        {
            IsExist = model.IsExist,
            Version = model.GetVersion(),
            FirmwareName = model.FirmwareName,
            BuildDate = model.BuildDate,
        };

        /// <summary>
        /// Combines the bootloader and firmware mappings above into one view model for the remote
        /// device's flash contents.
        /// </summary>
        public static FlasherRemoteInfoViewModel ToViewModel(this FlasherRemoteInfoModel model)
        => new()
        {
            BootloaderInfo = model.BootloaderInfo.ToViewModel(),
            FirmwareInfo = model.FirmwareInfo.ToViewModel()
        };

        #endregion
    }
}
