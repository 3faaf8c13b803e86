/*
 * Contract for a logger that saves messages at several levels, reads and updates its settings, and
 * lists or clears stored entries.
 */
using AppLogger.Models;

namespace AppLogger.Services.Interfaces;

public interface IAppLogger
{
    bool IsSaveWriteConfiguration { get; }
    bool IsSaveReadConfiguration { get; }

    Task<LogSettingsModel> GetSettings();
    Task UpdateSettings(LogSettingsModel settings);
    Task SaveMessage(LogMessageModel model);
    /// <summary>
    /// Serial and MAC default to empty strings, and the file content may be omitted as null.
    /// </summary>
    Task LogInfo(string message, string serial = "", string mac = "", byte[]? fileContent = null);
    Task LogError(string message, string serial = "", string mac = "");
    Task LogCriticalError(string message, string serial = "", string mac = "");
    Task ClearLogs();
    Task<List<LogMessageModel>> GetMessages();
}
