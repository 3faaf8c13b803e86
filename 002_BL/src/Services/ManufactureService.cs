/*
 * Keeps a view-model copy of the manufacture data in step with the device context: LoadFromContext
 * maps the context to the view model and UpdateContext maps it back.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class ManufactureService : IManufactureService, IContextItem
{
    private readonly IDeviceContext _context;

    public ManufactureViewModel Manufacture { get; set; } = new();

    /// <summary>
    /// Loads at once, so the view model reflects the context from construction on.
    /// </summary>
    public ManufactureService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    public void LoadFromContext()
    {
        Manufacture = _context.Manufacture.ToViewModel();
    }

    public void UpdateContext()
    {
        _context.Manufacture = Manufacture.ToModel();
    }
}
