/*
 * Encodes GSM settings as ushort words: each SIM card takes 35 words, each UDP endpoint 4, and one
 * remote port word follows them all. GsmConfigModel owns the SIM and endpoint arrays and walks the
 * input, letting each part report how many words it consumed before moving on. Writing emits the
 * parts in the same order.
 */
namespace DAL.Models.Network;

using DAL.Enums;
using DAL.Models.Interfaces;
using Features;
using System.Text;

public class SimCardModel
{
    public GsmMode Mode { get; set; }

    public string Apn { get; set; } = string.Empty;

    public string User { get; set; } = string.Empty;

    public string Password { get; set; } = string.Empty;

    public string Pin { get; set; } = string.Empty;

    public string Puk { get; set; } = string.Empty;

    public const int CredentialsMaxLength = 16;
    public const int CodesMaxLength = 10;

    /// <summary>
    /// Layout: a mode word whose low byte is the mode, then APN, user and password in 8 words each,
    /// and PIN and PUK in 5 words each, giving 1 + 24 + 10 = 35 words.
    /// </summary>
    public ushort FromUshortArray(ushort[] array)
    {
        Mode = (GsmMode)(byte)array[0];
        var data = array.Skip(1).ToArray();
        Apn = Encoding.UTF8.GetString(GetBytes(data, CredentialsMaxLength)).TrimEnd('\0');
        
        data = data.Skip(CredentialsMaxLength / 2).ToArray();
        User = Encoding.UTF8.GetString(GetBytes(data, CredentialsMaxLength)).TrimEnd('\0');
        
        data = data.Skip(CredentialsMaxLength / 2).ToArray();
        Password = Encoding.UTF8.GetString(GetBytes(data, CredentialsMaxLength)).TrimEnd('\0');
        
        data = data.Skip(CredentialsMaxLength / 2).ToArray();
        Pin = Encoding.UTF8.GetString(GetBytes(data, CodesMaxLength)).TrimEnd('\0');
        
        data = data.Skip(CodesMaxLength / 2).ToArray();
        Puk = Encoding.UTF8.GetString(GetBytes(data, CodesMaxLength)).TrimEnd('\0');

        // The fixed count lets the caller step to the next SIM block.
        return 35;
    }

    public ushort[] ToUshortArray()
    {
        var credentialList = new List<ushort>();
        CustomCopy.CopyStringToList(ref credentialList, Apn, CredentialsMaxLength);
        CustomCopy.CopyStringToList(ref credentialList, User, CredentialsMaxLength);
        CustomCopy.CopyStringToList(ref credentialList, Password, CredentialsMaxLength);
        CustomCopy.CopyStringToList(ref credentialList, Pin, CodesMaxLength);
        CustomCopy.CopyStringToList(ref credentialList, Puk, CodesMaxLength);
        // The mode is written as the first word, ahead of the credential words, in the order
        // FromUshortArray reads them.
        ushort[] modeArray = [(byte)Mode];

        return [.. modeArray, .. credentialList];
    }

    /// <summary>
    /// Only the first len bytes are filled, low byte of each word first, so word 0x4241 yields 'A'
    /// then 'B'. The zero tail of the buffer is removed by the callers' TrimEnd.
    /// </summary>
    private static byte[] GetBytes(ushort[] data, int len)
    {
        var result = new byte[len * 2];
        for (int i = 0; i < len; ++i)
        {
            result[i] = ((i % 2) == 0) ? ((byte)(data[i / 2] & 0xff)) : ((byte)(data[i / 2] >> 8));
        }

        return result;
    }
}

public class UdpChannelEndpointModel
{
    public byte[] Ip { get; set; } = new byte[4];

    public ushort LocalPort { get; set; }

    public ushort DestinationPort { get; set; }

    public ushort FromUshortArray(ushort[] array)
    {
        // The four IP bytes come from the first two words in host byte order, and the ports are
        // the next two words.
        System.Buffer.BlockCopy(array, 0, Ip, 0, 4);
        LocalPort = array[2];
        DestinationPort = array[3];
        return 4;
    }

    public ushort[] ToUshortArray()
    {
        var list = new List<ushort>();
        CustomCopy.CopyByteArrayToList(ref list, Ip);
        list.Add(LocalPort);
        list.Add(DestinationPort);
        return list.ToArray();
    }
}

public class GsmConfigModel : IConfiguration
{
    public ConfigType Type { get; } = ConfigType.Gsm;

    public SimCardModel[] Sim { get; set; }

    public UdpChannelEndpointModel[] UdpEndPoint { get; set; }

    public ushort RemotePort { get; set; }

    private int _numOfEndPoints;
    private int _numOfSims;

    /// <summary>
    /// The counts are kept separately, and FromUshortArray uses them rather than the current array
    /// lengths.
    /// </summary>
    public GsmConfigModel(int numOfSims, int numOfUdpEndPoints)
    {
        _numOfEndPoints = numOfUdpEndPoints;
        _numOfSims = numOfSims;
        Sim = new SimCardModel[numOfSims];
        for (int i = 0; i < Sim.Length; i++)
        {
            Sim[i] = new SimCardModel();
        }

        UdpEndPoint = new UdpChannelEndpointModel[numOfUdpEndPoints];
        for (int i = 0; i < UdpEndPoint.Length; ++i)
        {
            UdpEndPoint[i] = new UdpChannelEndpointModel();
        }
    }

    public void FromUshortArray(ushort[] array)
    {
        // With 2 SIMs and 2 endpoints, at least 70 + 8 + 1 = 79 words are required. Shorter input
        // leaves every field unchanged.
        if (array.Length < ((35 * _numOfSims) + (4 * _numOfEndPoints) + 1))
        {
            return;
        }

        ushort[] data = array;

        for (int i = 0; i < _numOfSims; i++)
        {
            var len = Sim[i].FromUshortArray(data);
            data = [.. data.Skip(len)];
        }

        for (int i = 0; i < _numOfEndPoints; i++)
        {
            var len = UdpEndPoint[i].FromUshortArray(data);
            data = [.. data.Skip(len)];
        }

        // RemotePort is the word after the last endpoint.
        RemotePort = data[0];
    }

    public ushort[] ToUshortArray()
    {
        var data = new List<ushort>();
        foreach (var model in Sim)
        {
            data.AddRange(model.ToUshortArray());
        }

        foreach (var model in UdpEndPoint)
        {
            data.AddRange(model.ToUshortArray());
        }

        data.Add(RemotePort);

        return data.ToArray();
    }
}
