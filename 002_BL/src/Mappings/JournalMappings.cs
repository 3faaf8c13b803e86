/*
 * Turns raw device journal records into display data. Each JournalCode is looked up in one static
 * table to get a severity category and in another to get a formatter, which builds a Russian
 * message from a packed 16-bit argument. ToViewModel is the entry point: it joins both lookups
 * with the numeric code and a converted timestamp into one view model. The other extension methods
 * turn status enums into Russian labels and CSS class names. ToPcnChStatusEx decodes the upper
 * byte of a channel-status argument for the PcnChannelStatus formatter.
 */
using System;
using System.Collections.Generic;
using DAL.Enums;
using DAL.Models.Journal;

namespace BL.Mappings
{
    /// <summary>
    /// Static extension-method class with no mutable state; its only fields are read-only lookup
    /// tables built in their static initializers.
    /// </summary>
    public static class JournalMappings
    {
        /// <summary>
        /// Severity category for each journal code, read by ToMessageType. Paired "normal" and
        /// "restored" codes share the Malfunction category with the fault they end: TouchLedNormal,
        /// EthernetNormal, PcnLinkRestored, GsmModulePowerRestore and the VoltageCondition...Normal
        /// codes. A code added here but not to JournalMessagePair gets a correct category but the
        /// fallback message text.
        /// </summary>
        private static readonly Dictionary<JournalCode, JournalMessageType> JournalCodePair = new Dictionary<JournalCode, JournalMessageType>()
        {
            {JournalCode.UnknownKey, JournalMessageType.Info },
            {JournalCode.MismatchArmingMask, JournalMessageType.Malfunction },
            {JournalCode.UserKey, JournalMessageType.Info },
            {JournalCode.MasterKey, JournalMessageType.Info },
            {JournalCode.MounterKey, JournalMessageType.Info },
            {JournalCode.KeyPicking, JournalMessageType.Status },
            {JournalCode.TamperArmingFailure, JournalMessageType.Malfunction },
            {JournalCode.PcnLinkArmingFailure, JournalMessageType.Info },
            {JournalCode.TouchLedMalfunction, JournalMessageType.Malfunction },
            {JournalCode.TouchLedNormal, JournalMessageType.Malfunction },
            {JournalCode.MotherboardTamperAlarm, JournalMessageType.Malfunction },
            {JournalCode.TamperCircuitAlarm, JournalMessageType.Malfunction },
            {JournalCode.InnerLanConnected, JournalMessageType.Info},
            {JournalCode.InnerLanDisconnected, JournalMessageType.Info},
            {JournalCode.EthernetMalfunction, JournalMessageType.Malfunction},
            {JournalCode.EthernetNormal, JournalMessageType.Malfunction},
            {JournalCode.ZoneArmed, JournalMessageType.Status },
            {JournalCode.ZoneDisarmed, JournalMessageType.Status },
            {JournalCode.HoldupAlarm, JournalMessageType.Status },
            {JournalCode.EmergencyAlarm, JournalMessageType.Status },
            {JournalCode.ShortcircuitAlarm, JournalMessageType.Status },
            {JournalCode.OpencircuitAlarm, JournalMessageType.Status },
            {JournalCode.SensorAlarm, JournalMessageType.Status },
            {JournalCode.TwosensorsAlarm, JournalMessageType.Status },
            {JournalCode.NormalAlarm, JournalMessageType.Status},
            {JournalCode.DisarmingWaiting, JournalMessageType.Info },
            {JournalCode.VoltageConditionBatteryNormal, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionBatteryLow, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionBatteryCritical, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionBatteryAbsent, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionBatteryOverVoltage, JournalMessageType.Malfunction },
            {JournalCode.PcnLinkLost, JournalMessageType.Malfunction },
            {JournalCode.PcnLinkRestored, JournalMessageType.Malfunction },
            {JournalCode.PcnLinkEstablished, JournalMessageType.Info },
            {JournalCode.PcnLinkConnectFail, JournalMessageType.Malfunction },
            {JournalCode.PcnTestStarted, JournalMessageType.Info },
            {JournalCode.PcnTestFinished, JournalMessageType.Info },
            {JournalCode.PcnTestTimeout, JournalMessageType.Malfunction },
            {JournalCode.ArmingTimeout, JournalMessageType.Malfunction },
            {JournalCode.PcnChannelStatus, JournalMessageType.Status },
            {JournalCode.VoltageConditionVinNormal, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionVinLow, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionVinCritical, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionVinAbsent, JournalMessageType.Malfunction },
            {JournalCode.VoltageConditionVinOverVoltage, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition5VNormal, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition5VLow, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition5VCritical, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition5VAbsent, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition5VOverVoltage, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition12VNormal, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition12VLow, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition12VCritical, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition12VAbsent, JournalMessageType.Malfunction },
            {JournalCode.VoltageCondition12VOverVoltage, JournalMessageType.Malfunction },
            {JournalCode.Reboot, JournalMessageType.Info },
            {JournalCode.InitCompleted, JournalMessageType.Info },
            {JournalCode.TimeSyncronized, JournalMessageType.Info },
            {JournalCode.RemoteKeyPicking, JournalMessageType.Status },
            {JournalCode.GsmModulePowerFailure, JournalMessageType.Malfunction },
            {JournalCode.SimCommError, JournalMessageType.Malfunction },
            {JournalCode.UdpTooLong, JournalMessageType.Malfunction },
            {JournalCode.SocketNotFound, JournalMessageType.Malfunction },
            {JournalCode.UdpInitTimeout, JournalMessageType.Malfunction },
            {JournalCode.NetRegistrationTimeout, JournalMessageType.Malfunction },
            {JournalCode.SimExtracted, JournalMessageType.Malfunction },
            {JournalCode.GsmModuleInitTimeout, JournalMessageType.Malfunction },
            {JournalCode.GsmModuleInitFailure, JournalMessageType.Malfunction },
            {JournalCode.SimInitFailure, JournalMessageType.Malfunction },
            {JournalCode.SimDegradeState, JournalMessageType.Malfunction },
            {JournalCode.SimSignalLost, JournalMessageType.Malfunction },
            {JournalCode.SimNetDisconnect, JournalMessageType.Malfunction },
            {JournalCode.FirmewareUpdatedRemote, JournalMessageType.Info },
            {JournalCode.GsmModulePowerRestore, JournalMessageType.Malfunction },
        };

        /// <summary>
        /// Looks the code up in JournalCodePair. A code with no entry returns
        /// JournalMessageType.Undefined instead of throwing, and ToTypeString then shows the
        /// unknown label for it.
        /// </summary>
        public static JournalMessageType ToMessageType(this JournalCode code) =>
            JournalCodePair.TryGetValue(code, out var messageType) ? messageType : JournalMessageType.Undefined;

        /// <summary>
        /// One message formatter per journal code. When reached through ToString below, args[0] is
        /// always the record's 16-bit expanded value, boxed as ushort. That boxing is why the
        /// formatters use Convert.ToInt32 or Convert.ToUInt16 rather than a cast like (int)args[0],
        /// which would throw on a boxed ushort. Lambdas written with _ ignore their arguments. The
        /// SIM and socket codes split the value into a high-byte module number and a low-byte SIM
        /// number: 0x0201 (513) gives module 2, SIM 1. PcnChannelStatus reads bits 4–7 as the
        /// channel, bits 0–3 as the status and bits 8 and up through ToPcnChStatusEx.
        /// </summary>
        private static readonly Dictionary<JournalCode, Func<Object[], string>> JournalMessagePair = new Dictionary<JournalCode, Func<Object[], string>>()
        {
            {JournalCode.UnknownKey, _ => "Использован неизвестный ключ." },
            {JournalCode.MismatchArmingMask, args => "Ошибка постановки на охрану. Зоны не в норме. Маска: " + Convert.ToString(Convert.ToInt32(args[0]), 2).PadLeft(Convert.ToUInt16(args[1]), '0') + "." },
            {JournalCode.UserKey, args => $"Использован ключ \"Пользователь\". Номер {args[0]}." },
            {JournalCode.MasterKey, args => $"Использован ключ \"ГЗ\". Номер {args[0]}." },
            {JournalCode.MounterKey, args => $"Использован ключ \"Монтер\". Номер {args[0]}." },
            {JournalCode.KeyPicking, _ => "ТРЕВОГА! Подбор ключа." },
            {JournalCode.TamperArmingFailure, _ => "Ошибка постановки на охрану. Нарушение тампера." },
            {JournalCode.PcnLinkArmingFailure, _ => "Ошибка постановки на охрану. Не установлена связь с ПЦН." },
            {JournalCode.TouchLedMalfunction, args => $"Неисправность светодиода TouchMemory. Канал {args[0]}." },
            {JournalCode.TouchLedNormal, args => $"Норма светодиода TouchMemory. Канал {args[0]}." },
            {JournalCode.MotherboardTamperAlarm, args => $"Статус тампера платы: {((ElementStatus)Convert.ToUInt16(args[0])).ToStatusString()}" },
            {JournalCode.TamperCircuitAlarm, args => $"Статус тампер-шлейфа: {((ElementStatus)Convert.ToInt32(args[0])).ToStatusString()}" },
            {JournalCode.InnerLanConnected, _ => "Кабель Ethernet подключен." },
            {JournalCode.InnerLanDisconnected, _ => "Кабель Ethernet отключен." },
            {JournalCode.EthernetMalfunction, _ => "Ошибка микросхемы Ethernet." },
            {JournalCode.EthernetNormal, _ => "Работа микросхемы Ethernet восстановлена." },
            {JournalCode.ZoneArmed, args => $"Зона {args[0]}. Постановка на охрану." },
            {JournalCode.ZoneDisarmed, args => $"Зона {args[0]}. Снятие с охраны." },
            {JournalCode.HoldupAlarm, args => $"ПРИНУЖДЕНИЕ! Зона {args[0]}." },
            {JournalCode.EmergencyAlarm, args => $"ЭКСТРЕННЫЙ ВЫЗОВ! Шлейф {args[0]}." },
            {JournalCode.ShortcircuitAlarm, args => $"ТРЕВОГА КЗ! Шлейф {args[0]}." },
            {JournalCode.OpencircuitAlarm, args => $"ТРЕВОГА ОБРЫВ! Шлейф {args[0]}." },
            {JournalCode.SensorAlarm, args => $"ТРЕВОГА ДАТЧИК! Шлейф {args[0]}." },
            {JournalCode.TwosensorsAlarm, args => $"ТРЕВОГА ДВА ДАТЧИКА! Шлейф {args[0]}." },
            {JournalCode.NormalAlarm, args => $"ТРЕВОГА НОРМА! Шлейф {args[0]}." },
            {JournalCode.DisarmingWaiting, _ => $"Ошибка. Ожидание подтверждения снятия." },
            {JournalCode.VoltageConditionBatteryNormal, args => $"Изменение состояния АКБ: Норма. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionBatteryLow, args => $"Изменение состояния АКБ: Низкий уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionBatteryCritical, args => $"Изменение состояния АКБ: Критический уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionBatteryAbsent, args => $"Изменение состояния АКБ: Отсутствует. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionBatteryOverVoltage, args => $"Изменение состояния АКБ: Перенапряжение: {args[0]}мВ." },
            {JournalCode.PcnLinkLost, _ => "Соединение с ПЦН потеряно." },
            {JournalCode.PcnLinkRestored, _ => "Соединение с ПЦН восстановлено." },
            {JournalCode.PcnLinkEstablished, _ => "Соединение с ПЦН установлено." },
            {JournalCode.PcnLinkConnectFail, _ => "Не удалось подключиться к ПЦН." },
            {JournalCode.PcnTestStarted, _ => "Тест каналов ПЦН запущен." },
            {JournalCode.PcnTestFinished, _ => "Тест каналов ПЦН завершён." },
            {JournalCode.PcnTestTimeout, _ => "Таймаут теста каналов ПЦН." },
            {JournalCode.ArmingTimeout, args => $"Таймаут постановки на охрану. Зона {args[0]}." },
            {JournalCode.PcnChannelStatus, args => $"Статус канала ПЦН: Канал {Convert.ToInt32(args[0]) >> 4 & 0b_1111}. Статус: {((PcnChannelStatus)(Convert.ToInt32(args[0]) & 0b_1111)).ToStatusString()}. {(Convert.ToInt32(args[0]) >> 8).ToPcnChStatusEx()}" },
            {JournalCode.VoltageConditionVinNormal, args => $"Изменение состояния VIN: Норма. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionVinLow, args => $"Изменение состояния VIN: Низкий уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionVinCritical, args => $"Изменение состояния VIN: Критический уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionVinAbsent, args => $"Изменение состояния VIN: Отсутствует. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageConditionVinOverVoltage, args => $"Изменение состояния VIN: Перенапряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition5VNormal, args => $"Изменение состояния 5V: Норма. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition5VLow, args => $"Изменение состояния 5V: Низкий уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition5VCritical, args => $"Изменение состояния 5V: Критический уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition5VAbsent, args => $"Изменение состояния 5V: Отсутствует. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition5VOverVoltage, args => $"Изменение состояния 5V: Перенапряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition12VNormal, args => $"Изменение состояния 12V: Норма. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition12VLow, args => $"Изменение состояния 12V: Низкий уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition12VCritical, args => $"Изменение состояния 12V: Критический уровень. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition12VAbsent, args => $"Изменение состояния 12V: Отсутствует. Напряжение: {args[0]}мВ." },
            {JournalCode.VoltageCondition12VOverVoltage, args => $"Изменение состояния 12V: Перенапряжение: {args[0]}мВ." },
            {JournalCode.Reboot, _ => "Включение устройства." },
            {JournalCode.InitCompleted, _ => "Инициализация завершена." },
            {JournalCode.TimeSyncronized, _ => "Дата и время синхронизированы с хостом." },
            {JournalCode.RemoteKeyPicking, _ => "ТРЕВОГА! Дистанционный подбор ключа." },
            {JournalCode.GsmModulePowerFailure, args => $"Ошибка питания GSM-модуля номер {args[0]}." },
            {JournalCode.SimCommError, args => $"Ошибка коммуникации с GSM-модулем номер {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.UdpTooLong, args => $"Принят UDP-пакет слишком большой длины: {args[0]}." },
            {JournalCode.SocketNotFound, args => $"Запрашиваемый сокет не найден. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.UdpInitTimeout, args => $"Таймаут инициализации передачи данных. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.NetRegistrationTimeout, args => $"Оператор не найден. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.SimExtracted, args => $"Сим карта извлечена. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.GsmModuleInitTimeout, args => $"Таймаут инициализации GSM-модуля. Номер модуля: {args[0]}." },
            {JournalCode.GsmModuleInitFailure, args => $"Ошибка инициализации GSM-модуля. Номер модуля: {args[0]}." },
            {JournalCode.SimInitFailure, args => $"Ошибка инициализации сим карты. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.SimDegradeState, args => $"Ошибка в работе Degrade-algorithm. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.SimSignalLost, args => $"Отсутствует сигнал. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.SimNetDisconnect, args => $"Непредвиденное закрытие сети. Номер модуля: {Convert.ToUInt16(args[0]) >> 8}. Номер сим карты: {Convert.ToUInt16(args[0]) & 0xFF}." },
            {JournalCode.FirmewareUpdatedRemote, _ => $"Получен запрос на обновление ПО." },
            {JournalCode.GsmModulePowerRestore, args => $"Восстановление питания GSM-модуля номер {args[0]}." },
        };

        /// <summary>
        /// This extension is named ToString but takes two ushort parameters, so no Enum.ToString
        /// overload applies and a call like code.ToString(a, b) binds here. MismatchArmingMask is
        /// the one code that also receives numOfAreas. Its formatter prints expanded in binary,
        /// left-padded with zeros to numOfAreas digits: expanded 5 with numOfAreas 4 gives "0101".
        /// A mask wider than numOfAreas is printed in full, because PadLeft does not truncate. A
        /// code missing from JournalMessagePair returns the fixed unknown-message text.
        /// </summary>
        public static string ToString(this JournalCode code, ushort expanded, ushort numOfAreas) =>
            JournalMessagePair.TryGetValue(code, out var messageFunc)
                ? (code == JournalCode.MismatchArmingMask)
                    ? messageFunc([expanded, numOfAreas])
                    : messageFunc([expanded])
                : "Неизвестное сообщение";

        /// <summary>
        /// Russian display names for the four message categories. Undefined has an entry whose text
        /// matches the fallback in ToTypeString, so both paths show the same label.
        /// </summary>
        private static readonly Dictionary<JournalMessageType, string> MessageTypePair = new Dictionary<JournalMessageType, string>()
        {
            {JournalMessageType.Info, "Информация" },
            {JournalMessageType.Status, "Состояние" },
            {JournalMessageType.Malfunction, "Неисправность" },
            {JournalMessageType.Undefined, "Неизвестно" },
        };

        /// <summary>
        /// Table lookup that returns the same unknown text as its fallback. Any JournalMessageType
        /// value outside the table, including one cast from an unexpected integer, still gets a
        /// label.
        /// </summary>
        public static string ToTypeString(this JournalMessageType messageType) =>
            MessageTypePair.TryGetValue(messageType, out var messageTypeString) ? messageTypeString : "Неизвестно";

        /// <summary>
        /// Builds one display row. The id comes from the caller, not from the record. numOfAreas
        /// only changes the output when the code is MismatchArmingMask. Code is rendered as a
        /// number string rather than the enum name, because the enum is cast to int before
        /// ToString.
        /// </summary>
        public static ViewModels.JournalMessageViewModel ToViewModel(this JournalMessageModel message, int id, ushort numOfAreas)
        {
            // The message text and the category are computed separately from the same code. A code
            // present in one table but not the other therefore gets a real value from one lookup
            // and a fallback from the other. DateTime passes the stored value, cast to Int32, as a
            // seconds count to DateTimeConverter.SecondsToDateTime.
            return new ViewModels.JournalMessageViewModel()
            {
                Id = id,
                Code = ((int)message.Code).ToString(),
                DateTime = Features.DateTimeConverter.SecondsToDateTime((Int32)message.DateTime),
                Message = message.Code.ToString(message.Expanded, numOfAreas),
                MessageType = message.Code.ToMessageType(),
            };
        }

        /// <summary>
        /// Russian label for a power channel state. NotInitialized gets the same "absent" wording
        /// as the VoltageCondition...Absent journal messages, and unlisted values get the unknown
        /// label.
        /// </summary>
        public static string ToStatusString(this PowerChannelStatus status) =>
            status switch
            {
                PowerChannelStatus.Normal => "Норма",
                PowerChannelStatus.Low => "Низкий уровень",
                PowerChannelStatus.Critical => "Критический уровень",
                PowerChannelStatus.NotInitialized => "Отсутствует",
                PowerChannelStatus.OverVoltage => "Перенапряжение",
                _ => "Неизвестно",
            };

        /// <summary>
        /// CSS class for the same power states. Only Normal gets text-success and only Low gets
        /// text-warning. Critical, NotInitialized and OverVoltage share text-danger, and unlisted
        /// values get text-info.
        /// </summary>
        public static string ToStyleString(this PowerChannelStatus status) =>
            status switch
            {
                PowerChannelStatus.Normal => "text-success",
                PowerChannelStatus.Low => "text-warning",
                PowerChannelStatus.Critical => "text-danger",
                PowerChannelStatus.NotInitialized => "text-danger",
                PowerChannelStatus.OverVoltage => "text-danger",
                _ => "text-info",
            };

        /// <summary>
        /// Label for a PCN channel fault reason. When called from ToPcnChStatusEx the Normal branch
        /// is never reached, because that method returns an empty string for Normal before asking
        /// for a label.
        /// </summary>
        public static string ToMalfReasonString(this PcnChannelMalfReason reason) =>
            reason switch
            {
                PcnChannelMalfReason.NoResponse => "Нет ответа",
                PcnChannelMalfReason.HardwareFailure => "Hardware failure",
                PcnChannelMalfReason.SimFailure => "Sim failure",
                PcnChannelMalfReason.Error => "Ошибка теста",
                PcnChannelMalfReason.Normal => "Пусто",
                _ => "Неизвестно",
            };

        /// <summary>
        /// Decodes the extra part of a PcnChannelStatus journal argument. When called from that
        /// formatter, data is the 16-bit argument shifted right by 8, so it is at most 0xFF.
        /// </summary>
        public static string ToPcnChStatusEx(this int data)
        {
            // Bits 0–3 hold the fault reason, and the mask limits it to 0–15. A value with no
            // matching enum member still casts and prints as unknown through ToMalfReasonString.
            var reason = (PcnChannelMalfReason)(data & 0b_1111);
            // Bits 4–7 hold the repeat count, 0–15; anything above bit 7 is dropped. Example: data
            // 0x52 gives reason value 2 and 5 repeats.
            var repeats = (byte)((data >> 4) & 0b_1111);

            // A Normal reason returns an empty string, so the channel-status message ends after
            // its status sentence. Any other reason appends the reason label and the repeat count.
            return reason == PcnChannelMalfReason.Normal ? string.Empty : $"Причина неисправности: {reason.ToMalfReasonString()}. Повторы: {repeats}.";
        }

        /// <summary>
        /// Russian label for a zone or tamper element state. The two tamper journal formatters also
        /// call it after casting the raw argument straight to ElementStatus. The alarm labels use
        /// the same wording as the alarm journal messages; for example,
        /// MalfunctionShortCircuitAlarm and ShortcircuitAlarm share their leading text.
        /// </summary>
        public static string ToStatusString(this ElementStatus status) =>
            status switch
            {
                ElementStatus.Disabled => "Отключено",
                ElementStatus.Normal => "Норма",
                ElementStatus.ShortCircuit => "Короткое замыкание",
                ElementStatus.OpenCircuit => "Обрыв",
                ElementStatus.OneSensorError => "Неисправность одного датчика",
                ElementStatus.TwoSensorsError => "Неисправность двух датчиков",
                ElementStatus.Emergency => "ЭКСТРЕННЫЙ ВЫЗОВ!",
                ElementStatus.ForceRestore => "ПРИНУЖДЕНИЕ!",
                ElementStatus.ExitTimeRestore => "Время на выход продолжается",
                ElementStatus.EntryTimeRestore => "Время на вход продолжается",
                ElementStatus.MalfunctionRestoreAlarm => "ТРЕВОГА НОРМА!",
                ElementStatus.MalfunctionShortCircuitAlarm => "ТРЕВОГА КЗ!",
                ElementStatus.MalfunctionOpenCircuitAlarm => "ТРЕВОГА ОБРЫВ!",
                ElementStatus.MalfunctionOneSensorAlarm => "ТРЕВОГА ДАТЧИК!",
                ElementStatus.MalfunctionTwoSensorsAlarm => "ТРЕВОГА ДВА ДАТЧИКА!",
                ElementStatus.MalfunctionAlarm => "ТРЕВОГА!",
                _ => "Неизвестно",
            };

        /// <summary>
        /// CSS class per element state. Disabled, ExitTimeRestore and EntryTimeRestore return an
        /// empty string, which adds no class. Short-circuit, open-circuit and sensor errors get
        /// text-warning. Emergency, ForceRestore and every Malfunction...Alarm state get
        /// text-danger, and unlisted values get text-info.
        /// </summary>
        public static string ToStyleString(this ElementStatus status) =>
            status switch
            {
                ElementStatus.Disabled => "",
                ElementStatus.Normal => "text-success",
                ElementStatus.ShortCircuit => "text-warning",
                ElementStatus.OpenCircuit => "text-warning",
                ElementStatus.OneSensorError => "text-warning",
                ElementStatus.TwoSensorsError => "text-warning",
                ElementStatus.Emergency => "text-danger",
                ElementStatus.ForceRestore => "text-danger",
                ElementStatus.ExitTimeRestore => "",
                ElementStatus.EntryTimeRestore => "",
                ElementStatus.MalfunctionRestoreAlarm => "text-danger",
                ElementStatus.MalfunctionShortCircuitAlarm => "text-danger",
                ElementStatus.MalfunctionOpenCircuitAlarm => "text-danger",
                ElementStatus.MalfunctionOneSensorAlarm => "text-danger",
                ElementStatus.MalfunctionTwoSensorsAlarm => "text-danger",
                ElementStatus.MalfunctionAlarm => "text-danger",
                _ => "text-info",
            };

        /// <summary>
        /// Label for the channel state taken from bits 0–3 of a PcnChannelStatus journal argument.
        /// Any nibble from 0 to 15 can be cast, so values with no enum member print as unknown.
        /// </summary>
        public static string ToStatusString(this PcnChannelStatus status) =>
            status switch
            {
                PcnChannelStatus.Test => "Тест",
                PcnChannelStatus.Normal => "Норма",
                PcnChannelStatus.Malfunction => "Неисправность",
                PcnChannelStatus.NotInitialized => "Не инициализирован",
                _ => "Неизвестно",
            };
    }
}
