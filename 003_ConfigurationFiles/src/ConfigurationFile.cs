/*
 * Packs a device configuration and a list of templates into one binary file image and unpacks it
 * again. ToByteArray writes a plain header, the device configuration and 64 random bytes, then two
 * AES-CBC blocks: an encrypted check value and the encrypted templates. It ends with a two-byte
 * CRC over everything before it. FromByteArray reads the same layout in the same order and checks
 * the header mark, then the CRC, then the decrypted check value, then the template count. The key
 * and marks come from FileConstants; the IV comes from the random bytes stored in the file.
 */
using DAL.Models.Configuration;
using Features;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace ConfigurationFiles
{
    public class ConfigurationFile
    {
        public int ObnovoMark { get; } = FileConstants.ObnovoMark;
        public int FileVersion { get; private set; } = FileConstants.FileVersion;
        public DateTime FileDateTime { get; private set; } = DateTime.Now;
        public FileType FileType { get; private set; } = FileType.DeviceConfiguration;
        public int NumOfTemplates { get; private set; } = 0;
        private DeviceConfigurationModel _deviceConfiguration = new DeviceConfigurationModel();
        public DeviceConfigurationModel DeviceConfiguration
        {
            get => _deviceConfiguration;
            private set => _deviceConfiguration = value;
        }
        /// <summary>
        /// A fresh 64 bytes are drawn per instance and written in clear; bytes 32 to 47 become the
        /// AES IV, so the reader can rebuild the IV from the file itself.
        /// </summary>
        public byte[] Random { get; set; } = RandomNumberGenerator.GetBytes(64);
        public int DecryptionMark { get; } = FileConstants.DecryptionMark;
        public List<TemplateConfig> Templates { get; private set; } = new List<TemplateConfig>();
        /// <summary>
        /// Only set by ToByteArray, after the whole body is written.
        /// </summary>
        public ushort Crc { get; private set; } = 0;
        /// <summary>
        /// Layout, in order: mark, version, DateTime.ToBinary as 8 bytes, type, count, device
        /// config bytes, Random (64), encrypted mark, encrypted templates, CRC (2). On any
        /// exception it returns an empty array and puts the exception message in errorMessage.
        /// </summary>
        public byte[] ToByteArray(List<TemplateConfig> templates, FileType type, DeviceConfigurationModel devConfig, out string errorMessage)
        {
            try
            {
                NumOfTemplates = templates.Count;
                Templates = templates;
                using var inputMemoryStream = new MemoryStream();
                using var binaryWriter = new BinaryWriter(inputMemoryStream);
                binaryWriter.Write(ObnovoMark);
                binaryWriter.Write(FileVersion);
                binaryWriter.Write(FileDateTime.ToBinary());
                binaryWriter.Write((int)type);
                binaryWriter.Write(NumOfTemplates);
                binaryWriter.Write(devConfig.ToByteArray());
                binaryWriter.Write(Random);
                // Must take the same slice as FromByteArray, or decryption yields garbage and the
                // mark check fails.
                var iv = Random.Skip(32).Take(16).ToArray();
                byte[] encrypted;
                using (var aes = Aes.Create())
                {
                    aes.Key = FileConstants.Key;
                    aes.IV = iv;
                    aes.Mode = CipherMode.CBC;
                    aes.Padding = PaddingMode.PKCS7;
                    // Create an encryptor to perform the stream transform.
                    using ICryptoTransform encryptor = aes.CreateEncryptor();
                    using var outputMemoryStream = new MemoryStream();
                    using var cryptoStream = new CryptoStream(outputMemoryStream, encryptor, CryptoStreamMode.Write);
                    // Write the first block
                    binaryWriter.Write(EncryptInt(DecryptionMark, encryptor));
                    binaryWriter.Write(EncryptTemplates(templates, encryptor));
                    cryptoStream.FlushFinalBlock();
                }
                // The buffer holds the plain header and Random as well as the encrypted parts; the
                // CRC below covers all of them.
                encrypted = inputMemoryStream.ToArray();
                Crc = CRC16.CalculateCrc16(encrypted, encrypted.Length);
                errorMessage = string.Empty;
                int pos = 0;
                var data = new Byte[2 + encrypted.Length]; // +2 for CRC
                new ReadOnlySpan<byte>(encrypted).CopyTo(new Span<byte>(data).Slice(pos, encrypted.Length));
                pos += encrypted.Length;
                // CRC goes low byte first, then high byte.
                data[pos] = (byte)(Crc & 0xFF); // LSB
                pos++;
                data[pos] = (byte)((Crc >> 8) & 0xFF); // MSB
                return data;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return Array.Empty<byte>();
            }
        }
        /// <summary>
        /// Returns true only if the header mark, CRC, decryption mark and template count all check
        /// out. Properties read before a failing check keep their new values.
        /// </summary>
        public bool FromByteArray(byte[] data, out string errorMessage)
        {
            try
            {
                using var memoryStream = new MemoryStream(data);
                using var binaryReader = new BinaryReader(memoryStream);
                // Read the first block
                var obnovoMark = binaryReader.ReadInt32();
                if (obnovoMark == ObnovoMark)
                {
                    FileVersion = binaryReader.ReadInt32();
                    FileDateTime = DateTime.FromBinary(binaryReader.ReadInt64());
                    FileType = (FileType)binaryReader.ReadInt32();
                    NumOfTemplates = binaryReader.ReadInt32();
                    // Reads exactly the marshalled size of the model, so the writer's
                    // devConfig.ToByteArray must produce that many bytes or every later offset
                    // shifts.
                    var configData = binaryReader.ReadBytes(Marshal.SizeOf<DeviceConfigurationModel>());
                    var devConfig = new DeviceConfigurationModel();
                    devConfig.FromByteArray(configData);
                    DeviceConfiguration = devConfig;
                    Random = binaryReader.ReadBytes(64);
                    // The last two bytes are the stored CRC; on a little-endian host BitConverter
                    // reads them in the LSB-first order ToByteArray wrote. The CRC is checked
                    // before any decryption.
                    var crc = BitConverter.ToUInt16(data, data.Length - 2);
                    var calcCrc = CRC16.CalculateCrc16(data, data.Length - 2);
                    if (crc != calcCrc)
                    {
                        errorMessage = "Ошибка в контрольной сумме файла конфигурации.";
                        return false;
                    }
                    var iv = Random.Skip(32).Take(16).ToArray();
                    using (var aes = Aes.Create())
                    {
                        aes.Key = FileConstants.Key;
                        aes.IV = iv;
                        aes.Mode = CipherMode.CBC;
                        aes.Padding = PaddingMode.PKCS7;
                        using ICryptoTransform decryptor = aes.CreateDecryptor();
                        var markData = binaryReader.ReadBytes(16);
                        var mark = DecryptInt(markData, decryptor);
                        if (mark != FileConstants.DecryptionMark)
                        {
                            errorMessage = "Ошибка в маркере дешифрования.";
                            return false;
                        }
                        // What remains, minus the two CRC bytes, is the encrypted template block.
                        var crcFreeBytesCount = (int)(memoryStream.Length - memoryStream.Position - 2);
                        var templatesData = binaryReader.ReadBytes(crcFreeBytesCount);
                        Templates = DecryptTemplates(templatesData, decryptor);
                        // Catches a template block that stops parsing early, since
                        // DecryptTemplates stops silently.
                        if (Templates.Count != NumOfTemplates)
                        {
                            errorMessage = "Ошибка в количестве шаблонов.";
                            return false;
                        }
                    }

                    errorMessage = string.Empty;
                    return true;
                }
                errorMessage = "Ошибка в заголовке файла конфигурации.";
                return false;
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }
        private static byte[] EncryptInt(int value, ICryptoTransform encryptor)
        {
            var data = BitConverter.GetBytes(value);
            return encryptor.TransformFinalBlock(data, 0, data.Length);
        }
        private static int DecryptInt(byte[] data, ICryptoTransform decryptor)
        {
            var original = decryptor.TransformFinalBlock(data, 0, data.Length);
            return BitConverter.ToInt32(original, 0);
        }
        /// <summary>
        /// Each template becomes its ushort array, each value as two BitConverter bytes in host
        /// order, all joined and encrypted as one final block. An empty list still yields one
        /// 16-byte padding block.
        /// </summary>
        private static byte[] EncryptTemplates(List<TemplateConfig> templates, ICryptoTransform encryptor)
        {
            using var memoryStream = new MemoryStream();
            using var binaryWriter = new BinaryWriter(memoryStream);
            foreach (var t in templates)
            {
                binaryWriter.Write(t.ToUshortArray().SelectMany(x => BitConverter.GetBytes(x)).ToArray());
            }
            var templatesData = memoryStream.ToArray();
            return encryptor.TransformFinalBlock(templatesData, 0, templatesData.Length);
        }
        /// <summary>
        /// TemplateConfig.TryParse consumes one template from the front and hands back the rest.
        /// The loop ends when nothing is left or a parse fails, keeping the templates parsed so
        /// far.
        /// </summary>
        private static List<TemplateConfig> DecryptTemplates(byte[] data, ICryptoTransform decryptor)
        {
            var decData = decryptor.TransformFinalBlock(data, 0, data.Length);
            var result = new List<TemplateConfig>();
            TemplateConfig config;
            while (decData.Length > 0)
            {
                if (TemplateConfig.TryParse(decData, out config, out decData))
                {
                    result.Add(config);
                }
                else
                {
                    break;
                }
            }
            return result;
        }        
    }
    public enum FileType
    {
        DeviceConfiguration = 0,
        VpuConfiguration = 1,
        Last
    }
    /// <summary>
    /// Shared by both directions: ObnovoMark opens the plain header, and DecryptionMark is the
    /// first encrypted value, used to confirm that the key and IV decrypt correctly.
    /// </summary>
    public static class FileConstants
    {
        public static int ObnovoMark { get; } = 0x1984322;
        public static int DecryptionMark { get; } = 0xAFEBC10;
        public static int FileVersion { get; } = 0x00000001;
        // Placeholder: supply the 32-byte AES key.
        public static byte[] Key { get; } = new byte[32];
    }
}
