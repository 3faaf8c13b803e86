/*
 * Zone list with its count, reaction-time bounds and possible type names; Reset returns a reset
 * zone.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IZoneService : IContextItem
{
    int NumberOfZones { get; set; }
    int ReactionTimeMin { get; set; }
    int ReactionTimeMax { get; set; }
    string[] PossibleTypes { get; set; }
    List<ZoneViewModel> Zones { get; }
    ZoneViewModel Reset(ZoneViewModel zone);
}
