/*
 * Turns device operations into parameter exchanges over IProtocolService.RequestParameters. Each
 * method builds ParameterStruct requests, sends them through the given driver, then scans the
 * returned array for the entry code it expects. Read methods copy or parse that entry's ushort
 * data and report RequiredParameterNotFound when it is absent. Write methods go through
 * WriteParameter, which compares the reply with an expected parameter. When the protocol returns
 * messages, the first becomes the single out message, while methods with a message list pass it
 * through unchanged. The only state held is the protocol service.
 */
using DAL.Enums;
using DAL.Models.Configuration;
using DAL.Models.StatusAndInfo;
using Features;
using Remote.Drivers.Interfaces;
using Remote.Protocol.Enums;
using Remote.Protocol.Interfaces;
using Remote.Protocol.Structure;
using Remote.Responses;
using Remote.Responses.Enums;
using Remote.Services.Interfaces;
using System.Runtime.InteropServices;

namespace Remote.Services
{
    public class RemoteService : IRemoteService
    {
        private readonly IProtocolService _protocol;
        public RemoteService(IProtocolService protocol) => _protocol = protocol;

        public RequestResult IsDeviceConnected(IRemoteDriver driver, string password, out string message)
        {
            return _protocol.Ping(driver, password, out message);
        }

        /// <summary>
        /// Returns the BL_Ping payload in data, or an empty array when the reply has none. The
        /// protocol result is returned as is, so Success alone does not mean data was found.
        /// </summary>
        public RequestResult IsBootloaderConnected(IRemoteDriver driver, out ushort[] data, out string message)
        {
            RequestResult result;
            ParameterStruct[] parameters;
            result = _protocol.RequestParameters(driver, [new() { parameter = Parameters.BL_Ping }], out parameters, out var messages);
            message = messages.Count != 0 ? messages[0]! : string.Empty;
            
            data = []; 
            foreach (var param in parameters)
            {
                if (param.parameter != Parameters.BL_Ping) continue;
                data = param.data;
                break;
            }
            return result;
        }

        public RequestResult GetDeviceConfiguration(IRemoteDriver driver, out DeviceConfigurationModel devConfig, out ushort[] flasherInfo, out List<string> messages)
        {
            devConfig = new(); 
            flasherInfo = [];
            RequestResult result;
            ParameterStruct[] parameters;

            result = _protocol.RequestParameters(driver, [new() { parameter = Parameters.DeviceConfiguration }], out parameters, out messages);
            if (result != RequestResult.Success) return result;

            // Stays RequiredParameterNotFound unless a DeviceConfiguration entry appears. A
            // BL_Ping entry in the same reply is optional and only fills flasherInfo. Every
            // DeviceConfiguration entry is parsed into the same devConfig.
            result = RequestResult.RequiredParameterNotFound;
            foreach (var param in parameters)
            {
                if (param.parameter == Parameters.DeviceConfiguration)
                {
                    // Parameter data arrives as ushort words and is turned back into bytes before
                    // the model parses it.
                    devConfig.FromByteArray(ParameterStruct.UShortArrayToByteArray(param.data));
                    result = RequestResult.Success;
                }
                else if (param.parameter == Parameters.BL_Ping)
                {
                    flasherInfo = param.data; 
                }
            }
            return result;
        }

        public RequestResult GetContextInfo(IRemoteDriver driver, out ContextInfoModel contextInfo, out List<string> messages)
        {
            contextInfo = new();
            RequestResult result;
            ParameterStruct[] parameters;

            result = _protocol.RequestParameters(driver, [new() { parameter = Parameters.ContextInfo }], out parameters, out messages);
            if (result != RequestResult.Success) return result;

            // The ContextInfo payload is a packed run of fixed-size records, one per
            // ContextItemModel.
            int sizeOfT = Marshal.SizeOf<ContextItemModel>();
            foreach (var param in parameters)
            {
                if (param.parameter != Parameters.ContextInfo) continue;
                var data = ParameterStruct.UShortArrayToByteArray(param.data);
                // Integer division drops a trailing partial record: 50 bytes with 12-byte records
                // give 4 items, and the last 2 bytes are ignored.
                int numOfItems = data.Length / sizeOfT;
                for (int i = 0; i < numOfItems; i++)
                {
                    int offset = i * sizeOfT;
                    var itemData = data.Skip(offset).Take(sizeOfT).ToArray();
                    ContextItemModel contextItem = new();
                    contextItem.FromByteArray(itemData);
                    contextInfo.ContextItems.Add(contextItem);
                }
            }
            // Returns Success even when no ContextInfo entry came back; ContextItems then stays
            // empty.
            return RequestResult.Success;
        }

        public RequestResult GetContext(IRemoteDriver driver, ConfigType[] types, out List<TemplateConfig> templates, out List<string> messages)
        {
            templates = [];
            // The request carries one word per requested ConfigType. Every Context entry in the
            // reply becomes one template, in reply order.
            ParameterStruct requestedParam = new()
            {
                parameter = Parameters.GetContext,
                data = [.. types.Select(t => (ushort)t)],
            };
            RequestResult result = _protocol.RequestParameters(driver, [requestedParam], out var parameters, out messages);
            if (result != RequestResult.Success) return result;

            foreach (ParameterStruct param in parameters)
            {
                if (param.parameter == Parameters.Context) 
                {
                    templates.Add(ConvertToTemplate(param));
                }
            }
            return RequestResult.Success;
        }

        public RequestResult BeginWrite(IRemoteDriver driver, List<TemplateConfig> templates, out string message)
        {
            ParameterStruct param = new()
            {
                parameter = Parameters.BeginWriteConfig,
            };

            // The payload is the head words of every template concatenated in list order. The
            // device must echo BeginWriteConfig with the single word 1.
            List<ushort> tempData = [];
            foreach (var template in templates)
            {
                tempData.AddRange(template.HeadToUshortArray());
            }
            param.data = [.. tempData];

            return WriteParameter(driver, param, 
                new() { parameter = Parameters.BeginWriteConfig, data = [1] }, out message);
        }

        public RequestResult EndWrite(IRemoteDriver driver, out string message)
        {
            // Sent with no data assigned; success again needs an EndWriteConfig echo of [1].
            ParameterStruct param = new ()
            {
                parameter = Parameters.EndWriteConfig,
            };
            return WriteParameter(driver, param, 
                new() { parameter = Parameters.EndWriteConfig, data = [1] }, out message);
        }

        public RequestResult WriteContextItem(IRemoteDriver driver, TemplateConfig template, out string message)
        {
            var paramData = template.ToUshortArray();

            // Builds the expected reply: a leading 1, then the first four template words,
            // zero-padded when shorter. So [7, 10, 20, 30, 40] gives [1, 7, 10, 20, 30], and [7,
            // 10] gives [1, 7, 10, 0, 0].
            ushort[] resultData = new ushort[paramData.Length];
            paramData.CopyTo(resultData.AsSpan());
            Array.Resize(ref resultData, 4);

            ushort[] success = [1];
            resultData = [.. success, .. resultData];

            ParameterStruct requestedParam = new()
            {
                parameter = Parameters.Context,
                data = paramData,
            };

            // The whole template goes out as a Context parameter. The reply must be a
            // WriteContextResult equal to that expected data word for word.
            return WriteParameter(driver, requestedParam, 
                new() { parameter = Parameters.WriteContextResult, data = resultData}, out message);
        }

        public RequestResult GetTmKey(IRemoteDriver driver, out byte[] keyCode, out string message)
        {
            message = string.Empty;
            keyCode = [];
            RequestResult result;
            ParameterStruct[] parameters;

            result = _protocol.RequestParameters(driver, [new() { parameter = Parameters.GetTmKey }], out parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;
            if (result != RequestResult.Success) return result;

            result = RequestResult.RequiredParameterNotFound;
            foreach (var param in parameters)
            {
                if (param.parameter == Parameters.GetTmKey)
                {
                    // Only the first GetTmKey entry is used. Buffer.BlockCopy copies the words'
                    // memory bytes, so on a little-endian host the word 0x1234 becomes bytes 0x34,
                    // 0x12.
                    keyCode = new byte[param.data.Length * 2];
                    Buffer.BlockCopy(param.data, 0, keyCode, 0, param.data.Length * 2);
                    return RequestResult.Success;
                }
            }
            return result;
        }

        public RequestResult SetTmSettings(IRemoteDriver driver, TouchMemorySettings settings, out string message)
        {
            ParameterStruct param = new()
            {
                parameter = Parameters.TouchMemorySettings,
                data = settings.ToUshortArray(),
            };
            // In init-crypto mode the reply must echo all settings words. Otherwise its first word
            // must equal the first settings word, and any further reply words are ignored.
            return WriteParameter(driver, param, new()
            {
                parameter = Parameters.TouchMemorySettings,
                data = settings.IsInitCryptoMode ? settings.ToUshortArray() : [settings.ToUshortArray().ElementAt(0)],
            }, out message, isTotalMatch: settings.IsInitCryptoMode);
        }

        public RequestResult GetJournalInfo(IRemoteDriver driver, out ushort[] data, out string message)
        {
            message = string.Empty;
            data = [];
            RequestResult result;
            ParameterStruct[] parameters;
            result = _protocol.RequestParameters(driver, [new() { parameter = Parameters.GetJournalInfo }], out parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;
            if (result != RequestResult.Success) return result;

            // Only the first GetJournalInfo entry's data is returned.
            result = RequestResult.RequiredParameterNotFound;
            foreach (var param in parameters)
            {
                if (param.parameter == Parameters.GetJournalInfo)
                {
                    data = param.data;
                    return RequestResult.Success;
                }
            }
            return result;
        }

        public RequestResult GetJournalData(IRemoteDriver driver, int offset, int numOfMessages, out ushort[] data, out string message)
        {
            message = string.Empty;
            data = [];
            RequestResult result;
            ParameterStruct[] parameters;

            // The casts cut offset and numOfMessages to 16 bits each, so values above 65535 wrap.
            var request = new ParameterStruct()
            {
                parameter = Parameters.GetJournalData,
                data = [(ushort)offset, (ushort)numOfMessages],
            };
            result = _protocol.RequestParameters(driver, [request], out parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;

            if (result != RequestResult.Success) return result;
            result = RequestResult.RequiredParameterNotFound;

            // Every GetJournalData entry is appended in reply order, so a reply split over several
            // entries comes back as one array. Success needs at least one such entry.
            List<ushort> ushorts = [];
            foreach (var param in parameters)
            {
                if (param.parameter != Parameters.GetJournalData) continue;

                ushorts.AddRange(param.data);
                result = RequestResult.Success;
            }
            data = [.. ushorts];
            return result;

        }

        public RequestResult GetDeviceInfo(IRemoteDriver driver, DeviceInfoModel devInfo, out string message)
        {
            message = string.Empty;
            // All eight status parameters are requested in one exchange and applied to the
            // caller's devInfo as they arrive. A parameter missing from the reply leaves that part
            // of devInfo unchanged, and other codes are ignored.
            List<ParameterStruct> requestedParams =
            [
                new() { parameter = Parameters.ZonesStatus },
                new() { parameter = Parameters.AreasStatus },
                new() { parameter = Parameters.PowerChannelsStatus },
                new() { parameter = Parameters.DeviceState },
                new() { parameter = Parameters.Voltage },
                new() { parameter = Parameters.ArpTable },
                new() { parameter = Parameters.GsmInfo },
                new() { parameter = Parameters.PcnInfo },
            ];
            RequestResult result = _protocol.RequestParameters(driver, [.. requestedParams], out var parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;
            if (result != RequestResult.Success) return result;

            foreach (var param in parameters)
            {
                switch (param.parameter)
                {
                    case Parameters.ZonesStatus:
                        devInfo.InitZonesStatus(param.data);
                        break;

                    case Parameters.AreasStatus:
                        devInfo.InitAreasStatus(param.data);
                        break;

                    case Parameters.PowerChannelsStatus:
                        devInfo.InitPowerChannels(param.data);
                        break;

                    case Parameters.DeviceState:
                        devInfo.DeviceState.FromUshortArray(param.data);
                        break;

                    case Parameters.Voltage:
                        devInfo.Voltage.FromUshortArray(param.data);
                        break;

                    case Parameters.ArpTable:
                        devInfo.ArpTable.FromUshortArray(param.data);
                        break;

                    case Parameters.PcnInfo:
                        devInfo.PcnInfo.FromUshortArray(param.data);
                        break;

                    case Parameters.GsmInfo:
                        devInfo.GsmInfo.FromUshortArray(param.data);
                        break;
                }
            }

            return result;
        }

        public RequestResult SyncDateTime(IRemoteDriver driver, DateTime dateTime, out string message)
        {
            // Seconds are split into two words, low word first: 0x00012345 gives [0x2345, 0x0001].
            int totalSeconds = DateTimeConverter.DateTimeToSeconds(dateTime);
            ParameterStruct param = new()
            {
                parameter = Parameters.DateTime,
                data = [(ushort)(totalSeconds & 0xFFFF), (ushort)(totalSeconds >> 16)],
            };
            // EmptyParameter as the expectation makes WriteParameter accept any successful
            // exchange without inspecting the reply.
            return WriteParameter(driver, param, 
                new() { parameter = Parameters.EmptyParameter }, out message);
        }

        public RequestResult RebootToLoader(IRemoteDriver driver, out string message)
        {
            ParameterStruct param = new()
            {
                parameter = Parameters.RebootToBootloader,
                data = [ ],
            };
            // Sent with empty data; the device must answer RebootToBootloader with [1].
            return WriteParameter(driver, param, 
                new() { parameter = Parameters.RebootToBootloader, data = [1] }, out message);
        }

        public RequestResult BeginFirmwareUpdate(IRemoteDriver driver, byte[] data, out ushort[] answer, out string message)
        {
            return ProcessFlasherParam(Parameters.FW_BeginUpdate, driver, data, out answer, out message);
        }

        public RequestResult SendUpdateData(IRemoteDriver driver, byte[] data, out ushort[] answer, out string message)
        {
            return ProcessFlasherParam(Parameters.FW_ExecuteUpdate, driver, data, out answer, out message);
        }

        /// <summary>
        /// Packs the raw bytes into words with ParameterStruct.ByteArrayToUShortArray and sends
        /// them under the given code. Returns the data of the first reply entry with the same code;
        /// answer is empty whenever the result is not Success.
        /// </summary>
        private RequestResult ProcessFlasherParam(Parameters param, IRemoteDriver driver, byte[] data, out ushort[] answer, out string message)
        {
            message = string.Empty; 
            RequestResult result;
            ParameterStruct[] parameters;

            result = _protocol.RequestParameters(driver, [new() { parameter = param, data = ParameterStruct.ByteArrayToUShortArray(data) }], out parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;
            if (result != RequestResult.Success) { answer = []; return result; }

            foreach (var p in parameters)
            {
                if (p.parameter != param) continue;

                answer = p.data;
                return RequestResult.Success;
            }
            answer = [];
            return RequestResult.RequiredParameterNotFound;
        }
        /// <summary>
        /// Sends one parameter and looks in the reply for expectedParam's code. With isTotalMatch,
        /// the first entry with that code must equal expectedParam.data exactly. Otherwise that
        /// entry's data must start with expectedParam.data: expected [5] accepts [5, 9] but not [6]
        /// or []. Wrong data yields ExpectedDataMismatch; an absent code yields
        /// RequiredParameterNotFound.
        /// </summary>
        private RequestResult WriteParameter(IRemoteDriver driver, ParameterStruct param, ParameterStruct expectedParam,
            out string message, bool isTotalMatch = true)
        {
            message = string.Empty;
            RequestResult result;
            ParameterStruct[] parameters;
            result = _protocol.RequestParameters(driver, [param], out parameters, out var messages);
            if (messages.Count != 0) message = messages[0]!;
            if (result != RequestResult.Success) return result;
            if (expectedParam.parameter == Parameters.EmptyParameter) return RequestResult.Success;

            result = RequestResult.RequiredParameterNotFound;
            foreach (var p in parameters)
            {
                if (p.parameter != expectedParam.parameter) continue;

                if (isTotalMatch)
                {
                    if (p.data.SequenceEqual(expectedParam.data))
                        return RequestResult.Success;
                }
                else
                {
                    if (expectedParam.data.Length > p.data.Length)
                    {
                        // A message already supplied by the protocol takes precedence over this
                        // generic wrong-response text.
                        if (message == string.Empty)
                            message = "Получен неверный ответ.";
                        return RequestResult.ExpectedDataMismatch;
                    }
                    for (int i = 0; i < expectedParam.data.Length; i++)
                    {
                        if (p.data[i] != expectedParam.data[i])
                        {
                            if (message == string.Empty)
                                message = "Получен неверный ответ.";
                            return RequestResult.ExpectedDataMismatch;
                        }
                    }
                    return RequestResult.Success;
                }

                // Reached only in total-match mode, so later entries with the same code are never
                // examined.
                if (message == string.Empty)
                    message = "Получен неверный ответ.";
                return RequestResult.ExpectedDataMismatch;
            }
            return result;
        }

        // Additional methods.
        private static TemplateConfig ConvertToTemplate(ParameterStruct param)
        {
            // The first word is the config type and the rest is the template body. An entry with
            // empty data makes the indexing throw.
            TemplateConfig template = new()
            {
                Type = (ConfigType)param.data[0],
                Data = [.. param.data.Skip(1)],
            };
            return template;
        }
    }
}
