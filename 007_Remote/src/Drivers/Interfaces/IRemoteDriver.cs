using Remote.Responses;

namespace Remote.Drivers.Interfaces;

/// <summary>
/// Driver of a connection to the device
/// </summary>
public interface IRemoteDriver
{
    /// <summary>
    /// Called when the connection fails (ErrorMessage says why)
    /// </summary>
    Action ErrorHandler { get; set; }

    string ErrorMessage { get; }

    /// <summary>
    /// Opens the connection
    /// </summary>
    /// <param name="startInfo">What to open (a port name, an address, a device name)</param>
    /// <param name="message">Out: why it can't be opened</param>
    bool Start(string startInfo, out string message);

    void Stop();

    /// <summary>
    /// Sends a packet and waits for the whole answer
    /// </summary>
    /// <returns>The answer's bytes, or NoResponseFound after the timeout</returns>
    Response Exchange(byte[] packet);
}
