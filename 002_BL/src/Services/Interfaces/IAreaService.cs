/*
 * Area configuration as view models, plus zone membership: toggling a zone in an area, checking
 * other areas for it, and resets.
 */
using BL.ViewModels;
using DAL.Models.Areas;

namespace BL.Services.Interfaces;

public interface IAreaService : IContextItem
{
    int NumberOfAreas { get; set; }
    int MaxNumberOfAreas { get; set; }
    int? ButtonWaitTime { get; set; }
    List<AreaViewModel> Areas { get; }
    bool IsZoneUsedElseWhere(int areaIndex, int zoneIndex);
    void ToggleZone(int areaIndex, int zoneIndex);
    void Reset(int index);
    void ResetAll();
}
