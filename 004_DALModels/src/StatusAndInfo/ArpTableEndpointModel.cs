/*
 * Decodes one ARP end point from its eight words; a shorter slice leaves every value unchanged.
 * Mac is 8 bytes, so it takes four words, ending where LocalPort begins.
 */
namespace DAL.Models.StatusAndInfo;

public class ArpTableEndpointModel
{
    public const int Length = 8;

    public byte[] Ip { get; } = new byte[4];
    public byte[] Mac { get; } = new byte[8];
    public ushort LocalPort { get; set; }
    public ushort DestinationPort { get; set; }

    /// <summary>[Ip 2 words, Mac 4 words (bytes low first), LocalPort, DestinationPort]</summary>
    public void FromUshortArray(ushort[] data)
    {
        if (data.Length < Length)
        {
            return;
        }

        StatusWords.Bytes(data, 0, Ip.Length).CopyTo(Ip, 0);
        StatusWords.Bytes(data, 2, Mac.Length).CopyTo(Mac, 0);
        LocalPort = data[6];
        DestinationPort = data[7];
    }
}
