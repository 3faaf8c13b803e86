/*
 * Ethernet driver service that adds the adapter choice and a UDP endpoint.
 */
using BL.ViewModels;

namespace BL.Services.Interfaces;

public interface IEthernetDriverService : IDriverService
{
    string SelectedAdapter { get; set; }
    EndPointViewModel UdpChannelEndpoint { get; set; }
}
