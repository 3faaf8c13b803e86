/*
 * One UDP end point as edited, with nullable octets and ports.
 */
namespace BL.ViewModels;

public class EndPointViewModel
{
    public int Id { get; set; }
    public int?[] Ip { get; set; } = new int?[4];
    public int? LocalPort { get; set; }
    public int? DestinationPort { get; set; }
}
