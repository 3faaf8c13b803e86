/*
 * Bluetooth driver service that adds the selected device as a string.
 */
namespace BL.Services.Interfaces;

public interface IBluetoothSerialPortDriver : IDriverService
{
    string SelectedDevice { get; set; }
}
