/*
 * Converts the zone list of the context to view models carrying type names and back, clamping
 * reaction times on the way back.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;
using DAL.Models.Zones;

namespace BL.Services;

public class ZoneService : IZoneService, IContextItem
{
    private readonly IDeviceContext _context;

    public int NumberOfZones { get; set; }
    /// <summary>
    /// Bounds applied to every reaction time in UpdateContext.
    /// </summary>
    public int ReactionTimeMin { get; set; } = 50;
    public int ReactionTimeMax { get; set; } = 10000;

    /// <summary>
    /// Names of the zone types, one per DAL.Enums.ZoneType value in order
    /// </summary>
    public string[] PossibleTypes { get; set; } =
    [
        "Не используется",
        "Охранный",
        "Входной",
        "Принуждение",
        "Экстренный вызов",
    ];

    public List<ZoneViewModel> Zones { get; private set; } = [];

    public ZoneService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    /// <summary>
    /// Puts a zone back to the first type, the model's default reaction time and zero entry and
    /// exit times, and returns the same object.
    /// </summary>
    public ZoneViewModel Reset(ZoneViewModel zone)
    {
        zone.Type = PossibleTypes[0];
        zone.ReactionTime = ZoneConfigModel.DefaultReactionTimeMs;
        zone.TimeToEnter = 0;
        zone.TimeToExit = 0;
        return zone;
    }

    public void LoadFromContext()
    {
        Zones = [];
        var zones = _context.ZoneConfig.Zones;

        for (var i = 0; i < zones.Length; i++)
        {
            var typeIndex = (int)zones[i].Type;
            // A type value beyond the name list shows as the first name.
            var type = typeIndex < PossibleTypes.Length ? PossibleTypes[typeIndex] : PossibleTypes[0];
            Zones.Add(zones[i].ToViewModel(type, i));
        }

        NumberOfZones = Zones.Count;
    }

    public void UpdateContext()
    {
        foreach (var zone in Zones)
        {
            // A missing value becomes 0 and is clamped to 50, and 20000 becomes 10000. The clamped
            // value is also stored back in the view model.
            zone.ReactionTime = Math.Clamp(zone.ReactionTime.GetValueOrDefault(), ReactionTimeMin, ReactionTimeMax);

            // An unknown name is written as type 0.
            var typeIndex = Array.IndexOf(PossibleTypes, zone.Type);
            if (typeIndex < 0) typeIndex = 0;

            // Id is used as a 1-based position in the context's zone array.
            _context.ZoneConfig.Zones[zone.Id - 1] = zone.ToModel(typeIndex);
        }
    }
}
