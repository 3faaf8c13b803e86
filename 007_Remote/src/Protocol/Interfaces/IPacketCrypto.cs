namespace Remote.Protocol.Interfaces;

/// <summary>
/// Encrypts and decrypts the data of packets with the header's helper
/// </summary>
public interface IPacketCrypto
{
    byte[] Encrypt(byte[] data, byte[] helper);

    byte[] Decrypt(byte[] data, byte[] helper);

    bool IsEncrypted(byte[] data);
}
