/*
 * Converts DAL device models back into the editor's view models, mirroring ToModelExtensions.
 * Where the model lacks what the view needs, the caller passes it in: ids, zone type names, area
 * usage and zone flags, and the number of areas a key covers. Zero padding in fixed-size text
 * fields is trimmed away, and zone and area ids become index + 1.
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

namespace BL.Mappings;

public static class ToViewModelExtensions
{
    // zone
    public static ZoneViewModel ToViewModel(this ZoneModel zone, string type, int index)
    {
        // The id is 1-based, so index 0 is shown as zone 1.
        return new ZoneViewModel
        {
            Id = index + 1,
            Type = type,
            ReactionTime = zone.ReactionTimeMs,
            TimeToEnter = zone.TimeToEnterSec,
            TimeToExit = zone.TimeToExitSec,
        };
    }

    // area
    public static AreaViewModel ToViewModel(this AreaModel area, bool isUsed, bool[] usedZones, int index)
    {
        // Usage and per-zone flags come from the arguments rather than the model, so the caller
        // must decode AreaModel's zone bitmask itself.
        return new AreaViewModel
        {
            Id = index + 1,
            IsUsed = isUsed,
            IsAckButtonUsed = area.IsAckButtonUsed,
            IsZoneUsed = usedZones,
        };
    }

    // pcn
    public static PcnConfigViewModel ToViewModel(this PcnConfigModel pcn)
    {
        // Trimming trailing NUL characters undoes the zero padding that ToModel adds: bytes 31 32
        // 33 34 00 00 read back as "1234".
        return new PcnConfigViewModel
        {
            IsUsed = pcn.IsUsed,
            Password = System.Text.Encoding.UTF8.GetString(pcn.Password).TrimEnd('\0'),
            DeviceNumber = (int) pcn.DeviceNumber,
        };
    }

    // network
    public static EthernetViewModel ToViewModel(this EthernetConfigModel ethernet)
    {
        var viewModel = new EthernetViewModel
        {
            IsDhcpUsed = !ethernet.IsStaticIP,
            RemoteAccessPort = ethernet.RemotePort,
        };

        // Copies four octets per address into the view model's existing arrays.
        for (var i = 0; i < 4; i++)
        {
            viewModel.LocalIp[i] = ethernet.LocalhostIP[i];
            viewModel.SubnetMask[i] = ethernet.SubnetMask[i];
            viewModel.GatewayIp[i] = ethernet.GatewayIP[i];
        }

        return viewModel;
    }
    // network.endpoint
    public static EndPointViewModel ToViewModel(this UdpChannelEndpointModel endpoint, int id)
    {
        var viewModel = new EndPointViewModel()
        {
            Id = id,
            LocalPort = endpoint.LocalPort,
            DestinationPort = endpoint.DestinationPort,
        };

        for (var i = 0; i < 4; i++)
        {
            viewModel.Ip[i] = endpoint.Ip[i];
        }

        return viewModel;
    }

    // network.simcard
    public static SimCardViewModel ToViewModel(this SimCardModel sim, int id)
    {
        return new SimCardViewModel
        {
            Id = id,
            Apn = sim.Apn,
            Pin = sim.Pin,
            Puk = sim.Puk,
            Username = sim.User,
            Password = sim.Password,
            GsmMode = sim.Mode,
        };
    }

    // network.gsm
    public static GsmViewModel ToViewModel(this GsmConfigModel gsm)
    {
        // SIM ids start at 1 and follow array order.
        var model = new GsmViewModel { RemotePort = gsm.RemotePort, Sim = new SimCardViewModel[gsm.Sim.Length] };
        for (var i = 0; i < model.Sim.Length; i++)
        {
            model.Sim[i] = gsm.Sim[i].ToViewModel(i + 1);
        }

        return model;
    }

    // security
    public static SecurityViewModel ToViewModel(this SecurityModel security)
    {
        // Both keys are decoded as UTF-8 with trailing NULs dropped, the same as the PCN password.
        return new SecurityViewModel()
        {
            MaskerKey = System.Text.Encoding.UTF8.GetString(security.MainPassword).TrimEnd('\0'),
            SecurityKey = System.Text.Encoding.UTF8.GetString(security.DallasCryptoBuf).TrimEnd('\0'),
        };
    }

    // key.usr
    public static KeyViewModel ToViewModel(this UserKeyModel key, int id, int numOfAreas)
    {
        // A key counts as present when IsKeyExist accepts its first code byte; otherwise Code is
        // empty.
        var model = new KeyViewModel
        {
            Id = id,
            Code = DallasKeyModel.IsKeyExist(key.Dallas.KeyCode[0]) ? key.Dallas.KeyCodeToString() : string.Empty,
            IsArea = new bool[numOfAreas]
        };
        for (var i = 0; i < numOfAreas; i++)
        {
            // Because << binds tighter than &, this tests bit i of AreaMask. Mask 5 with
            // numOfAreas = 3 gives [true, false, true].
            model.IsArea[i] = (key.AreaMask & 1 << i) != 0;
        }

        return model;
    }

    // key
    public static KeyViewModel ToViewModel(this DallasKeyModel key, int id)
    {
        // Applies the same first-byte presence test as the user key; IsArea is not set here.
        return new KeyViewModel
        {
            Id = id,
            Code = DallasKeyModel.IsKeyExist(key.KeyCode[0]) ? key.KeyCodeToString() : string.Empty
        };
    }

    public static ManufactureViewModel ToViewModel(this ManufactureModel manufacture)
    {
        // Trailing NULs are removed from the serial number and each 'ÿ' becomes a space. The
        // stored seconds pass through an int cast before DateTimeConverter turns them into a date.
        return new ManufactureViewModel
        {
            MacAddress = manufacture.MacAddressToString(),
            SerialNumber = manufacture.SerialNumber.TrimEnd('\0').Replace("ÿ", " "),
            ManufactureDate = DateTimeConverter.SecondsToDateTime((int)manufacture.DateTime),
            MaxSerialNumberLength = manufacture.MaxSerialNumberLength
        };
    }

    public static InternalLogicViewModel ToViewModel(this InternalLogicModel internalLogic)
    {
        // The buzzer time limits come from InternalLogicModel's static bounds, so the view can
        // check BuzzerWorkTime against them.
        return new InternalLogicViewModel
        {
            MaxBuzzerWorkTime = (int)InternalLogicModel.MaxBuzzerWorkTime,
            MinBuzzerWorkTime = (int)InternalLogicModel.MinBuzzerWorkTime,
            BuzzerWorkTime = (int)internalLogic.BuzzerWorkTime,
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
