/*
 * GSM settings as edited: remote port plus one entry per SIM.
 */
namespace BL.ViewModels;

public class GsmViewModel
{
    public int RemotePort { get; set; }
    public SimCardViewModel[] Sim { get; set; } = [];
}
