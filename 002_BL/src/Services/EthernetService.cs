/*
 * Moves Ethernet settings between the device context and an editable view model. The constructor
 * fills Config at once, and UpdateContext maps it back.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class EthernetService : IEthernetService, IContextItem
{
    private readonly IDeviceContext _context;
    
    public EthernetViewModel Config { get; set; } = new();

    public EthernetService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    public void LoadFromContext()
    {
        Config = _context.EthernetConfig.ToViewModel();
    }

    public void UpdateContext()
    {
        // The context's current UDP endpoint array length is passed on as the channel limit for
        // the mapped model.
        var maxNumOfChannels = _context.EthernetConfig.UdpEndPoint.Length;
        _context.EthernetConfig = Config.ToModel(maxNumOfChannels);
    }
}
