/*
 * Ethernet settings held as one view model, synchronised with context.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IEthernetService : IContextItem
{
    EthernetViewModel Config { get; set; }
}
