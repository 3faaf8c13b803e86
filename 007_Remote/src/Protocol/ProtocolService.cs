/*
 * Runs one request against the device: builds the packet, lets the driver exchange it, and parses
 * the answer. It then turns any Message and AccessBreach parameters into text and a result. Ping
 * uses this path with the password as its data and also requires a Ping parameter in the answer.
 */
using Remote.Drivers.Interfaces;
using Remote.Protocol.Enums;
using Remote.Protocol.Interfaces;
using Remote.Protocol.Structure;
using Remote.Responses.Enums;
using System.Text;

namespace Remote.Protocol;

/// <summary>
/// Device protocol: builds a request, exchanges it through the driver and reads the answer
/// </summary>
public class ProtocolService(IPacketBuilder builder, IPacketParser parser) : IProtocolService
{
    public RequestResult Ping(IRemoteDriver driver, string password, out string reportText)
    {
        // UTF-8 bytes are packed two per word, and an odd count pads the last word with a zero
        // byte, so 5 bytes become 3 words; a null password is sent as no data.
        var passwordData = ParameterStruct.ByteArrayToUShortArray(Encoding.UTF8.GetBytes(password ?? string.Empty));
        var result = RequestParameters(driver, [new() { parameter = Parameters.Ping, data = passwordData }], out var parameters, out var messages);
        if (result == RequestResult.Success && !parameters.Any(p => p.parameter == Parameters.Ping))
        {
            result = RequestResult.RequiredParameterNotFound;
        }

        // The first device message takes the place of the generic text for the result.
        reportText = messages.Count != 0 ? messages[0] : ToText(result);
        return result;
    }

    public RequestResult RequestParameters(IRemoteDriver driver, ParameterStruct[] reqParameters, out ParameterStruct[] parameters, out List<string> messages)
    {
        parameters = [];
        messages = [];
        // The driver returns the raw bytes it collected; only a Success response goes on to
        // parsing.
        var response = driver.Exchange(builder.Build(reqParameters));
        if (response.Result != RequestResult.Success)
        {
            return response.Result;
        }

        // An answer that fails the CRC, decryption or sequence check stops here with that result.
        var result = parser.Parse(response.Data, out parameters);
        if (result != RequestResult.Success)
        {
            return result;
        }

        foreach (var param in parameters.Where(p => p.parameter == Parameters.Message))
        {
            // Trailing zero bytes, such as the padding of an odd length, are trimmed.
            messages.Add(Encoding.UTF8.GetString(ParameterStruct.UShortArrayToByteArray(param.data)).TrimEnd('\0'));
        }

        // AccessBreach turns the result into WrongPassword even though the other parameters are
        // still returned.
        if (parameters.Any(p => p.parameter == Parameters.AccessBreach))
        {
            if (messages.Count == 0)
            {
                messages.Add(ToText(RequestResult.WrongPassword));
            }

            return RequestResult.WrongPassword;
        }

        return RequestResult.Success;
    }

    /// <summary>
    /// Results without text of their own get the generic wrong-answer text.
    /// </summary>
    public static string ToText(RequestResult result) => result switch
    {
        RequestResult.Success => string.Empty,
        RequestResult.NoResponseFound => "Устройство не отвечает.",
        RequestResult.DriverDeviceNotFound => "Устройство не найдено.",
        RequestResult.WrongSequence => "Нарушена последовательность пакетов.",
        RequestResult.SendFailure => "Ошибка отправки данных.",
        RequestResult.ReceiveFailure => "Ошибка приема данных.",
        RequestResult.WrongPassword => "Неверный пароль.",
        RequestResult.CRC_Mismatch => "Ошибка контрольной суммы пакета.",
        RequestResult.RequiredParameterNotFound => "В ответе нет требуемого параметра.",
        RequestResult.DecryptionFailure => "Ошибка расшифровки пакета.",
        _ => "Получен неверный ответ.",
    };
}
