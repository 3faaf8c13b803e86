/*
 * PCN settings with Ethernet endpoints and a jagged array of GSM endpoint arrays.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IPcnService : IContextItem
{
    PcnConfigViewModel Config { get; set; }
    EndPointViewModel[] EthernetEndPoints { get; set; }
    EndPointViewModel[][] GsmEndPoints { get; set; }
}
