/*
 * Manufacture data (MAC, serial, date) held as one view model.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IManufactureService : IContextItem
{
    ManufactureViewModel Manufacture { get; set; }
}
