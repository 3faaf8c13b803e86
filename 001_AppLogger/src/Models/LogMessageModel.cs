/*
 * Plain data record for one log entry: its type, text, device identifiers, creation time and
 * attached configuration bytes.
 */
namespace AppLogger.Models;

public class LogMessageModel
{
    public int Id { get; set; }
    public string MessageType { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
    public string DeviceSerialNumber { get; set; } = string.Empty;
    public string DeviceMacAddress { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to the local clock time when the object is created, not UTC.
    /// </summary>
    public DateTime CreatedAt { get; set; } = DateTime.Now;
    public byte[] ConfigurationFile { get; set; } = [];
}
