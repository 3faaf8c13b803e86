/*
 * Manufacture data as texts and a date, plus the allowed serial number length.
 */
namespace BL.ViewModels;

public class ManufactureViewModel
{
    public string MacAddress { get; set; } = string.Empty;
    public string SerialNumber { get; set; } = string.Empty;
    public DateTime ManufactureDate { get; set; }
    public int MaxSerialNumberLength { get; set; }
}
