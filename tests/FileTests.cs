/*
 * Builds firmware files in memory and tests both file formats. MakeFirmwareFile writes a given
 * number of pages of patterned bytes, a CRC16 for each page, and a whole-file CRC16 through
 * WithCrc. The configuration file test saves templates with the device configuration, reads them
 * back, and refuses both a damaged file and a firmware file. The firmware test parses a good file,
 * then shows which fault each kind of damage reports.
 */
using ConfigurationFiles;
using DAL.Contexts;
using DAL.Models.Configuration;
using Features;
using FirmwareFiles.Models;
using FirmwareFiles.Models.Constants;
using FirmwareFiles.Services;

namespace Tests;

public class FileTests
{
    public static byte[] MakeFirmwareFile(int pages, ushort majorVersion = 2)
    {
        var model = new FwFileModel
        {
            FirmwareInfoHeader = new FirmwareInfoHeaderModel { MajorVersion = majorVersion, NumberOfPages = (ushort)pages, FirmwareName = "Прошивка", BuildDate = "2026-12-01" },
            DataHeader = new FwDataHeaderModel((ushort)pages),
            Data = [.. Enumerable.Range(0, pages).Select(p => Enumerable.Range(0, FwFileConstants.PageSize).Select(i => (byte)(i * 7 + p)).ToArray())],
        };
        for (int i = 0; i < pages; i++)
        {
            model.DataHeader.OriginalCRC16[i] = (ushort)i;
            // Each per-page CRC16 covers exactly one page of data.
            model.DataHeader.EncryptedCRC16[i] = CRC16.CalculateCrc16(model.Data[i], FwFileConstants.PageSize);
        }

        return WithCrc(model.ToByteArray());
    }

    public static byte[] WithCrc(byte[] file)
    {
        // The CRC16 covers all but the last two bytes and is stored low byte first: 0x1234 gives
        // 0x34, then 0x12.
        var crc = CRC16.CalculateCrc16(file, file.Length - 2);
        file[^2] = (byte)crc;
        file[^1] = (byte)(crc >> 8);
        return file;
    }

    [Fact]
    public void ConfigurationFileKeepsDeviceConfigurationAndTemplates()
    {
        var context = new DeviceContext();
        context.Manufacture.SerialNumber = "SN-42";
        context.DeviceConfiguration.DeviceName = "Панель";
        var templates = context.Configurations.Select(c => new TemplateConfig { Type = c.Type, Data = c.ToUshortArray() }).ToList();
        var data = new ConfigurationFile().ToByteArray(templates, FileType.DeviceConfiguration, context.DeviceConfiguration, out var error);
        Assert.Equal(string.Empty, error);

        var file = new ConfigurationFile();
        Assert.True(file.FromByteArray(data, out error), error);
        Assert.Equal(context.DeviceConfiguration.ToByteArray(), file.DeviceConfiguration.ToByteArray());
        Assert.Equal("Панель", file.DeviceConfiguration.DeviceName);
        Assert.Equal(templates.Select(t => t.ToUshortArray()), file.Templates.Select(t => t.ToUshortArray()));

        var damaged = (byte[])data.Clone();
        // The CRC is not recomputed, so the checksum catches the flipped bit.
        damaged[200] ^= 0x10;
        Assert.False(new ConfigurationFile().FromByteArray(damaged, out error));
        Assert.Equal("Ошибка в контрольной сумме файла конфигурации.", error);
        Assert.False(new ConfigurationFile().FromByteArray(MakeFirmwareFile(1), out error));
        Assert.Equal("Ошибка в заголовке файла конфигурации.", error);
    }

    [Fact]
    public void FirmwareFileParsesAndReportsItsFaults()
    {
        var service = new FwFileService();
        var file = MakeFirmwareFile(3);
        Assert.True(service.ParseFile(file, "panel.akfw", out var report), report);
        Assert.Equal(3, service.FwFile.FirmwareInfoHeader.NumberOfPages);
        Assert.Equal("2.0.0", service.FwFile.FirmwareInfoHeader.GetVersion());

        var wrongMark = (byte[])file.Clone();
        // WithCrc re-signs the file after the first byte changes, so the failure comes from the
        // header, not the checksum.
        wrongMark[0] ^= 0xFF;
        Assert.False(service.ParseFile(WithCrc(wrongMark), "x.akfw", out report));
        Assert.Equal("Выбран неверный файл.", report);

        var flipped = (byte[])file.Clone();
        // Without re-signing, the whole-file checksum fails first.
        flipped[500] ^= 0x01;
        Assert.False(service.ParseFile(flipped, "x.akfw", out report));
        Assert.Equal("Ошибка контрольной суммы.", report);

        var wrongPage = (byte[])file.Clone();
        // The byte just before the file CRC is changed and the file re-signed, so only a per-page
        // CRC can catch it, as the expected report shows.
        wrongPage[^3] ^= 0x01;
        Assert.False(service.ParseFile(WithCrc(wrongPage), "x.akfw", out report));
        Assert.Equal("Ошибка page-crc.", report);
        // A failed parse leaves no file loaded, even though an earlier parse succeeded.
        Assert.False(service.IsFileExist);
    }
}
