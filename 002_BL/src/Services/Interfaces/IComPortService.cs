/*
 * Serial-port driver service that adds the selected COM port.
 */
namespace BL.Services.Interfaces;

public interface IComPortService : IDriverService
{
    string SelectedCom { get; set; }
}
