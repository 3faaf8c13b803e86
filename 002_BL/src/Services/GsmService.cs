/*
 * Moves GSM settings between the device context and a view model. The constructor loads them at
 * once, and the reverse mapping is sized from the context's SIM and UDP endpoint array lengths.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class GsmService : IGsmService, IContextItem
{
    private readonly IDeviceContext _context;
    
    public GsmViewModel Config { get; set; } = new();

    public GsmService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    public void LoadFromContext()
    {
        Config = _context.GsmConfig.ToViewModel();
    }

    public void UpdateContext()
    {
        _context.GsmConfig = Config.ToModel(_context.GsmConfig.Sim.Length, _context.GsmConfig.UdpEndPoint.Length);
    }
}
