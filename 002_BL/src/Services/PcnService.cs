/*
 * Holds the PCN settings plus editable copies of the Ethernet and GSM UDP end points.
 * LoadFromContext builds the view models from the context, and UpdateContext writes them into
 * whichever Ethernet and GSM models the context holds at that moment.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Contexts.Interfaces;

namespace BL.Services;

public class PcnService : IPcnService, IContextItem
{
    private readonly IDeviceContext _context;

    public PcnConfigViewModel Config { get; set; } = new();
    public EndPointViewModel[] EthernetEndPoints { get; set; } = [];

    /// <summary>
    /// End points of the GSM channels, one array per SIM card
    /// </summary>
    public EndPointViewModel[][] GsmEndPoints { get; set; } = [];

    public PcnService(IDeviceContext context)
    {
        _context = context;
        LoadFromContext();
    }

    public void LoadFromContext()
    {
        Config = _context.PcnConfig.ToViewModel();

        var ethernetEndPoints = _context.EthernetConfig.UdpEndPoint;
        EthernetEndPoints = new EndPointViewModel[ethernetEndPoints.Length];
        for (var i = 0; i < EthernetEndPoints.Length; i++)
        {
            // End point ids are 1-based positions.
            EthernetEndPoints[i] = ethernetEndPoints[i].ToViewModel(i + 1);
        }

        var gsmEndPoints = _context.GsmConfig.UdpEndPoint;
        var numOfSims = _context.GsmConfig.Sim.Length;
        // The flat GSM list is split evenly by SIM: 2 SIMs and 8 end points give 4 per SIM, so SIM
        // index 1, channel index 2 reads index 6.
        var channelsPerSim = GetChannelsPerSim();
        GsmEndPoints = new EndPointViewModel[numOfSims][];
        for (var sim = 0; sim < numOfSims; sim++)
        {
            GsmEndPoints[sim] = new EndPointViewModel[channelsPerSim];
            for (var channel = 0; channel < channelsPerSim; channel++)
            {
                GsmEndPoints[sim][channel] = gsmEndPoints[sim * channelsPerSim + channel].ToViewModel(channel + 1);
            }
        }
    }

    /// <summary>
    /// Writes the end points into the current EthernetConfig and GsmConfig models:
    /// EthernetService and GsmService replace those models in their UpdateContext, so they must run before this one
    /// </summary>
    public void UpdateContext()
    {
        _context.PcnConfig = Config.ToModel();

        var ethernetEndPoints = _context.EthernetConfig.UdpEndPoint;
        // Only the overlap is written, so a length mismatch between view model and context neither
        // throws nor grows the array.
        for (var i = 0; i < Math.Min(ethernetEndPoints.Length, EthernetEndPoints.Length); i++)
        {
            ethernetEndPoints[i] = EthernetEndPoints[i].ToModel();
        }

        var gsmEndPoints = _context.GsmConfig.UdpEndPoint;
        var channelsPerSim = GetChannelsPerSim();
        for (var sim = 0; sim < Math.Min(_context.GsmConfig.Sim.Length, GsmEndPoints.Length); sim++)
        {
            for (var channel = 0; channel < Math.Min(channelsPerSim, GsmEndPoints[sim].Length); channel++)
            {
                gsmEndPoints[sim * channelsPerSim + channel] = GsmEndPoints[sim][channel].ToModel();
            }
        }
    }

    /// <summary>
    /// Zero SIMs give 0 instead of a division by zero. A remainder is dropped: 9 end points over 2
    /// SIMs give 4 per SIM, and the last end point is not used.
    /// </summary>
    private int GetChannelsPerSim()
    {
        var numOfSims = _context.GsmConfig.Sim.Length;
        return numOfSims > 0 ? _context.GsmConfig.UdpEndPoint.Length / numOfSims : 0;
    }
}
