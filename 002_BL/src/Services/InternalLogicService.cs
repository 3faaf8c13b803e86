/*
 * Moves the internal logic configuration between the device context and a view model. The
 * constructor loads it, and UpdateContext writes it back.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class InternalLogicService : IInternalLogicService, IContextItem
{
    private readonly IDeviceContext _context;

    public InternalLogicViewModel InternalLogic { get; set; } = new();

    public InternalLogicService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    public void LoadFromContext()
    {
        InternalLogic = _context.InternalLogic.ToViewModel();
    }

    public void UpdateContext()
    {
        _context.InternalLogic = InternalLogic.ToModel();
    }
}
