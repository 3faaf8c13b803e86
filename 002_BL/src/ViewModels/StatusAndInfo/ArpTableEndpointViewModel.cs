/*
 * One ARP table entry: four IP octets, an eight-byte MAC array and two ports.
 */
namespace BL.ViewModels.StatusAndInfo;

public class ArpTableEndpointViewModel
{
    public int Id { get; set; }
    public int[] Ip { get; set; } = new int[4];
    public byte[] Mac { get; set; } = new byte[8];
    public int LocalPort { get; set; }
    public int DestinationPort { get; set; }
}
