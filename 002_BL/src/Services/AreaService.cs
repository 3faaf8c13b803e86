/*
 * Keeps a list of area view models that mirrors the area configuration in the device context. Each
 * model stores its zones as a bitmask, which is expanded to a bool array sized by the zone
 * service's NumberOfZones. LoadFromContext rebuilds the list (it also runs in the constructor),
 * and UpdateContext writes it back.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;

using DAL.Contexts.Interfaces;
using DAL.Models.Areas;

using System.Collections.Generic;

namespace BL.Services;

public class AreaService : IAreaService, IContextItem
{
	private readonly IZoneService _zoneService;
	private readonly IDeviceContext _context;

	public List<AreaViewModel> Areas { get; private set; } = [];
	public int NumberOfAreas { get; set; } = 0;
	public int MaxNumberOfAreas { get; set; }
	public int? ButtonWaitTime { get; set; }

	public AreaService(IDeviceContext context, IZoneService zoneService)
	{
		_context = context;
		_zoneService = zoneService;

		LoadFromContext();
	}

	/// <summary>
	/// zoneIndex must be within every area's IsZoneUsed array.
	/// </summary>
	public bool IsZoneUsedElseWhere(int areaIndex, int zoneIndex)
	{
		for (var i = 0; i < Areas.Count; i++)
		{
			if (i == areaIndex) continue;

			if (Areas[i].IsZoneUsed[zoneIndex]) return true;
		}

		return false;
	}

	/// <summary>
	/// Keeps each zone in at most one area by clearing it in all other areas before flipping it
	/// here. Toggling a zone off leaves it in no area.
	/// </summary>
	public void ToggleZone(int areaIndex, int zoneIndex)
	{
		for (var i = 0; i < Areas.Count; i++)
		{
			if (i == areaIndex) continue;

			if (Areas[i].IsZoneUsed[zoneIndex])
			{
				Areas[i].IsZoneUsed[zoneIndex] = false;
			}
		}

		Areas[areaIndex].IsZoneUsed[zoneIndex] = !Areas[areaIndex].IsZoneUsed[zoneIndex];
	}

	/// <summary>
	/// Clears the flags only. NumberOfAreas is recomputed only by LoadFromContext.
	/// </summary>
	public void Reset(int index)
	{
		Areas[index].IsUsed = false;
		Areas[index].IsAckButtonUsed = false;

		for (var i = 0; i < Areas[index].IsZoneUsed.Length; i++)
		{
			Areas[index].IsZoneUsed[i] = false;
		}
	}

	public void ResetAll()
	{
		for (var i = 0; i < Areas.Count; i++)
		{
			Reset(i);
		}
	}

	public void LoadFromContext()
	{
		MaxNumberOfAreas = _context.AreaConfig.Area.Length;
		ButtonWaitTime = _context.AreaConfig.ButtonWaitTime;
		Areas = [];
		NumberOfAreas = 0;

		for (var i = 0; i < MaxNumberOfAreas; i++)
		{
			var area = _context.AreaConfig.Area[i];
			// An area counts as used if any of its first NumberOfZones bits is set. For example,
			// mask 0b101 with 4 zones gives [true, false, true, false], so the area is used.
			var isAreaUsed = IsAreaUsed(area, _zoneService.NumberOfZones);
			Areas.Add(area.ToViewModel(isAreaUsed, GetUsedZones(area, _zoneService.NumberOfZones), i));
			
			if (isAreaUsed) NumberOfAreas++;
		}
	}

	public void UpdateContext()
	{
		foreach (var area in Areas)
		{
			// Treats each view model's Id as a one-based position in the area array.
			var index = area.Id - 1;

			_context.AreaConfig.Area[index] = area.ToModel();
		}

		// A null wait time is stored as 0, and values outside the ushort range are truncated by
		// the cast.
		_context.AreaConfig.ButtonWaitTime = (ushort)ButtonWaitTime.GetValueOrDefault();
	}

	bool IsAreaUsed(AreaModel area, int numberOfZones)
	{
		var usedZones = GetUsedZones(area, _zoneService.NumberOfZones);

		var isUsed = false;

		for (var i = 0; i < numberOfZones; i++)
		{
			isUsed |= usedZones[i];
		}

		return isUsed;
	}

	private static bool[] GetUsedZones(AreaModel area, int numberOfZones)
	{
		var result = new bool[numberOfZones];

		// Bit i of the mask maps to zone i.
		for (var i = 0; i < numberOfZones; i++)
			result[i] = (area.IsZoneUsed & (1 << i)) != 0;

		return result;
	}
}
