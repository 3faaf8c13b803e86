/*
 * Converts editor view models into the DAL models that describe a device's configuration, with
 * ToModel overloads for zones, areas, PCN, network, GSM, security, keys, manufacture data and
 * internal logic. Null numbers collapse to 0 through GetValueOrDefault, flag arrays become
 * bitmasks, and text secrets become fixed-size UTF-8 byte arrays. Counts the view model lacks,
 * such as the zone type index or the SIM, endpoint and area counts, arrive as arguments.
 * ToViewModelExtensions maps the other way.
 */
using BL.ViewModels;
using BL.ViewModels.StatusAndInfo;
using BL.ViewModels.StatusAndInfo.Gsm;
using BL.ViewModels.StatusAndInfo.Pcn;
using DAL.Enums;
using DAL.Models.Areas;
using DAL.Models.InternalLogic;
using DAL.Models.Journal;
using DAL.Models.Keys;
using DAL.Models.Manufacture;
using DAL.Models.Network;
using DAL.Models.Pcn;
using DAL.Models.Security;
using DAL.Models.Zones;
using Features;
using Remote.Drivers.Enums;
using Remote.Protocol;

namespace BL.Mappings;

public static class ToModelExtensions
{
    // zone
    public static ZoneModel ToModel(this ZoneViewModel zone, int typeIndex)
    {
        // Null times become 0 before narrowing to ushort. The reaction time goes to the
        // constructor, and the type index is narrowed to a byte and then cast to ZoneType, so
        // index 2 yields enum value 2.
        return new ZoneModel((ushort) zone.ReactionTime.GetValueOrDefault())
        {
            Type = (ZoneType) (byte) typeIndex,
            TimeToEnterSec = (ushort) zone.TimeToEnter.GetValueOrDefault(),
            TimeToExitSec = (ushort) zone.TimeToExit.GetValueOrDefault()
        };
    }

    // area

    public static AreaModel ToModel(this AreaViewModel area)
    {
        // Packs the zone flags into a bitmask, with flag i going to bit i: IsZoneUsed = [true,
        // false, true] gives 0b101 = 5. Convert.ToUInt16 maps true to 1 and false to 0.
        ushort mask = 0;
        for (var i = 0; i < area.IsZoneUsed.Length; i++)
        {
            mask |= (ushort) (Convert.ToUInt16(area.IsZoneUsed[i]) << i);
        }

        return new AreaModel
        {
            IsAckButtonUsed = area.IsAckButtonUsed,
            IsZoneUsed = mask
        };
    }

    // pcn
    public static PcnConfigModel ToModel(this PcnConfigViewModel pcn)
    {
        // Encoding.GetBytes throws on a null Password. The result is forced to exactly 6 bytes:
        // longer input keeps its first 6 bytes, and shorter input is zero-padded, so "1234"
        // becomes 31 32 33 34 00 00.
        var bytes = System.Text.Encoding.UTF8.GetBytes(pcn.Password);
        return new PcnConfigModel
        {
            IsUsed = pcn.IsUsed,
            Password = bytes.Length > 6 ? bytes.Take(6).ToArray() : [.. bytes, .. new byte[6 - bytes.Length]],
            DeviceNumber = (uint) pcn.DeviceNumber.GetValueOrDefault()
        };
    }

    // network
    public static EthernetConfigModel ToModel(this EthernetViewModel ethernet, int numOfEndPoints)
    {
        // numOfEndPoints only reaches the constructor, and no endpoints are filled here. DHCP in
        // use means the IP is not static, hence the negation.
        var model = new EthernetConfigModel(numOfEndPoints)
        {
            IsStaticIP = !ethernet.IsDhcpUsed,
            RemotePort = (ushort) ethernet.RemoteAccessPort
        };

        // Copies four octets per address into arrays the model must already hold. Each view model
        // array needs at least four entries, and a null octet is stored as 0.
        for (var i = 0; i < 4; i++)
        {
            model.LocalhostIP[i] = (byte) ethernet.LocalIp[i].GetValueOrDefault();
            model.SubnetMask[i] = (byte) ethernet.SubnetMask[i].GetValueOrDefault();
            model.GatewayIP[i] = (byte) ethernet.GatewayIp[i].GetValueOrDefault();
        }

        return model;
    }

    // network.endpoint
    public static UdpChannelEndpointModel ToModel(this EndPointViewModel endpoint)
    {
        var model = new UdpChannelEndpointModel()
        {
            LocalPort = (ushort) endpoint.LocalPort.GetValueOrDefault(),
            DestinationPort = (ushort) endpoint.DestinationPort.GetValueOrDefault()
        };

        for (var i = 0; i < 4; i++)
        {
            model.Ip[i] = (byte) endpoint.Ip[i].GetValueOrDefault();
        }

        return model;
    }

    // gsm.simcard
    public static SimCardModel ToModel(this SimCardViewModel sim)
    {
        return new SimCardModel
        {
            Apn = sim.Apn,
            Pin = sim.Pin,
            Puk = sim.Puk,
            User = sim.Username,
            Password = sim.Password,
            Mode = sim.GsmMode
        };
    }

    // gsm
    public static GsmConfigModel ToModel(this GsmViewModel gsm, int numOfSim, int numOfEndPoints)
    {
        // The Sim array built here has numOfSim slots, so gsm.Sim must hold at least that many
        // entries or the loop throws IndexOutOfRangeException.
        var gsmConfigModel = new GsmConfigModel(numOfSim, numOfEndPoints) { RemotePort = (ushort) gsm.RemotePort, Sim = new SimCardModel[numOfSim] };
        for (var i = 0; i < gsmConfigModel.Sim.Length; i++)
        {
            gsmConfigModel.Sim[i] = gsm.Sim[i].ToModel();
        }

        return gsmConfigModel;
    }

    // security
    public static SecurityModel ToModel(this SecurityViewModel security)
    {
        // Uses the same cut-or-zero-pad rule as the PCN password, with sizes from SecurityModel:
        // MaskerKey fills MainPassword and SecurityKey fills DallasCryptoBuf.
        var maskerKeyBytes = System.Text.Encoding.UTF8.GetBytes(security.MaskerKey);
        var dallasCryptoPasswordBytes = System.Text.Encoding.UTF8.GetBytes(security.SecurityKey);
        return new SecurityModel
        {
            MainPassword = maskerKeyBytes.Length > SecurityModel.PasswordMaxSize
                ? maskerKeyBytes.Take(SecurityModel.PasswordMaxSize).ToArray()
                : [.. maskerKeyBytes, .. new byte[SecurityModel.PasswordMaxSize - maskerKeyBytes.Length]],
            DallasCryptoBuf = dallasCryptoPasswordBytes.Length > SecurityModel.DallasCryptoBufMaxSize
                ? dallasCryptoPasswordBytes.Take(SecurityModel.DallasCryptoBufMaxSize).ToArray()
                : [.. dallasCryptoPasswordBytes, .. new byte[SecurityModel.DallasCryptoBufMaxSize - dallasCryptoPasswordBytes.Length]],
        };
    }

    // key.usr
    public static UserKeyModel ToModel(this KeyViewModel key, int numOfAreas)
    {
        // Reads only the first numOfAreas entries of IsArea, with flag i going to bit i. With
        // numOfAreas = 2 and IsArea = [false, true], the mask is 2.
        ushort mask = 0;
        for (var i = 0; i < numOfAreas; i++)
        {
            mask |= (ushort) (Convert.ToUInt16(key.IsArea[i]) << i);
        }

        var model = new UserKeyModel {AreaMask = mask};
        model.Dallas.StringToKeyCode(key.Code);

        return model;
    }

    // key.dallas
    public static DallasKeyModel ToModel(this KeyViewModel key)
    {
        var model = new DallasKeyModel();
        model.StringToKeyCode(key.Code);
        return model;
    }

    public static ManufactureModel ToModel(this ManufactureViewModel manufacture)
    {
        // MacAddress must be colon-separated hex bytes: "0A:FF" gives {0x0A, 0xFF}, and a part
        // that is not valid hex makes Convert.ToByte throw. The date is stored as a uint count of
        // seconds from DateTimeConverter.
        return new ManufactureModel(manufacture.MaxSerialNumberLength)
        {
            Mac = manufacture.MacAddress.Split(':').Select(b => Convert.ToByte(b, 16)).ToArray(),
            SerialNumber = manufacture.SerialNumber,
            DateTime = (uint) DateTimeConverter.DateTimeToSeconds(manufacture.ManufactureDate),
        };
    }

    public static InternalLogicModel ToModel(this InternalLogicViewModel internalLogic)
    {
        return new InternalLogicModel
        {
            BuzzerWorkTime = (uint) internalLogic.BuzzerWorkTime,
            IsBuzzerAlwaysOn = internalLogic.IsBuzzerAlwaysOn,
            IsBuzzerTriggerBattery = internalLogic.IsBuzzerTriggerBattery,
            IsBuzzerTriggerBoardTamper = internalLogic.IsBuzzerTriggerBoardTamper,
            IsBuzzerTriggerZoneTamper = internalLogic.IsBuzzerTriggerZoneTamper,
            IsBuzzerTriggerTmLed = internalLogic.IsBuzzerTriggerTmLed,
            IsPowerOnRecoveryMode = internalLogic.IsPowerOnRecoveryMode,
            IsTmLedControlMode = internalLogic.IsTmLedControlMode
        };
    }
}
