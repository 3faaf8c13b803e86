/*
 * Keeps an application log as an indented JSON array in log.json under an applogs folder beside
 * the app's base directory, with its settings in logsettings.json in the same folder. The
 * constructor fixes these paths, finds the highest stored message id and caches the settings that
 * the log methods consult. Each log method builds a message and passes it to SaveMessage, which
 * reads the whole array, assigns the next id and rewrites the file. Async log file access is
 * serialized by one semaphore and settings access by another. Each waits up to ten seconds and
 * quietly skips its work if the wait times out.
 */
using AppLogger.Models;
using AppLogger.Services.Interfaces;
using System.Text.Json;

namespace AppLogger.Services;

public class ManagerAppLogger : IAppLogger
{
    private readonly string _settingsFilePath;
    private readonly string _logDirectory;
    private readonly string _logFilePath;

    private readonly JsonSerializerOptions _jsonOptions;
    /// <summary>
    /// Guards log.json and LastId, so two concurrent saves cannot both read the old array and lose
    /// one message.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);

    /// <summary>
    /// Separate from the log lock, so settings reads and writes never wait behind a slow log
    /// rewrite.
    /// </summary>
    private readonly SemaphoreSlim _semaphoreSettings = new(1, 1);

    /// <summary>
    /// Cached settings read by LogInfo and the two properties; only the constructor and
    /// UpdateSettings replace it.
    /// </summary>
    private LogSettingsModel _settings;

    public bool IsSaveWriteConfiguration => _settings.IsSaveWriteConfig;

    public bool IsSaveReadConfiguration => _settings.IsSaveReadConfig;

    /// <summary>
    /// Highest id handed out so far; the next message gets LastId + 1.
    /// </summary>
    private int LastId { get; set; }

    public ManagerAppLogger()
    {
        _logDirectory = Path.Combine(AppContext.BaseDirectory, "applogs");
        _logFilePath = Path.Combine(_logDirectory, "log.json");
        _settingsFilePath = Path.Combine(_logDirectory, "logsettings.json");

        _jsonOptions = new JsonSerializerOptions() { WriteIndented = true };

        // Both calls read the paths and JSON options set above, so they must come last.
        InitializeLastId();
        _settings = LoadSettingsSync();

    }

    /// <summary>
    /// Reads settings from disk rather than from the cache, and does not refresh the cache. On
    /// timeout or an empty file it returns a default model.
    /// </summary>
    public async Task<LogSettingsModel> GetSettings()
    {
        var result = new LogSettingsModel();
        if (await _semaphoreSettings.WaitAsync(10_000))
        {
            try
            {
                CheckSettingsFile();
                var json = await File.ReadAllTextAsync(_settingsFilePath);
                if (!string.IsNullOrWhiteSpace(json))
                    result = JsonSerializer.Deserialize<LogSettingsModel>(json, _jsonOptions) ?? new LogSettingsModel();
            }
            finally
            {
                _semaphoreSettings.Release();
            }
        }

        return result;
    }

    public async Task UpdateSettings(LogSettingsModel settings)
    {
        if (await _semaphoreSettings.WaitAsync(10_000))
        {
            try
            {
                CheckSettingsFile();
                var json = JsonSerializer.Serialize(settings, _jsonOptions);
                await File.WriteAllTextAsync(_settingsFilePath, json);
                // The cache changes only after the file write succeeds, so a failed write leaves
                // the old settings in effect.
                _settings = settings;
            }
            finally
            {
                _semaphoreSettings.Release();
            }
        }
    }

    /// <summary>
    /// Rewrites the entire file on each call, so cost grows with the number of stored messages.
    /// </summary>
    public async Task SaveMessage(LogMessageModel model)
    {
        if (await _semaphore.WaitAsync(10_000))
        {
            try
            {
                CheckLogFile();

                var existingLogs = await GetMessagesAsync();

                // The id is assigned inside the lock, so concurrent callers get distinct ids.
                model.Id = ++LastId;

                existingLogs.Add(model);

                var json = JsonSerializer.Serialize(existingLogs, _jsonOptions);
                await File.WriteAllTextAsync(_logFilePath, json);
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }

    public async Task LogInfo(string message, string serial = "", string mac = "", byte[]? fileContent = null)
    {
        // Info messages are dropped when IsSaveInfo is off, unless a file is attached; those are
        // always kept.
        if (!_settings.IsSaveInfo && fileContent is null)
            return;

        var model = new LogMessageModel()
        {
            MessageType = "Уведомление",
            Message = message,
            CreatedAt = DateTime.Now,
            DeviceSerialNumber = serial,
            DeviceMacAddress = mac,
            ConfigurationFile = fileContent ?? [],
        };

        await SaveMessage(model);
    }

    public async Task LogError(string message, string serial = "", string mac = "")
    {
        var model = new LogMessageModel()
        {
            MessageType = "Ошибка",
            Message = message,
            CreatedAt = DateTime.Now,
            DeviceSerialNumber = serial,
            DeviceMacAddress = mac,
        };

        await SaveMessage(model);
    }

    public async Task LogCriticalError(string message, string serial = "", string mac = "")
    {
        var model = new LogMessageModel()
        {
            MessageType = "Критическая ошибка",
            Message = message,
            CreatedAt = DateTime.Now,
            DeviceSerialNumber = serial,
            DeviceMacAddress = mac,
        };
        await SaveMessage(model);
    }

    public async Task ClearLogs()
    {
        if (await _semaphore.WaitAsync(10_000))
        {
            try
            {
                CheckLogFile();
                await File.WriteAllTextAsync(_logFilePath, "[]");
                // Resetting to 0 makes the next saved message get id 1.
                LastId = 0;
            }
            finally
            {
                _semaphore.Release();
            }
        }
    }

    public async Task<List<LogMessageModel>> GetMessages()
    {
        var result = new List<LogMessageModel>();

        if (await _semaphore.WaitAsync(10_000))
        {
            try
            {
                result = await GetMessagesAsync();
            }
            finally
            {
                _semaphore.Release();
            }
        }

        return result;
    }

    /// <summary>
    /// Takes neither semaphore; the constructor uses it before any concurrent access can happen.
    /// </summary>
    public List<LogMessageModel> GetMessagesSync()
    {
        CheckLogFile();
        var json = File.ReadAllText(_logFilePath);

        if (string.IsNullOrWhiteSpace(json))
            return [];

        return JsonSerializer.Deserialize<List<LogMessageModel>>(json, _jsonOptions) ?? [];
    }

    /// <summary>
    /// Example: stored ids 3, 7 and 5 give LastId 7, so the next message is 8. Using the maximum
    /// instead of the count stays correct when ids have gaps.
    /// </summary>
    private void InitializeLastId()
    {
        if (File.Exists(_logFilePath))
        {
            var messages = GetMessagesSync();

            LastId = messages.Count > 0
                ? messages.Max(m => m.Id)
                : 0;
        }
        else
        {
            LastId = 0;
        }
    }

    private void CheckSettingsFile()
    {
        if (!Directory.Exists(_logDirectory))
            Directory.CreateDirectory(_logDirectory);

        // A missing settings file is created with all three flags on, so a fresh install logs
        // everything.
        if (!File.Exists(_settingsFilePath))
        {
            var model = new LogSettingsModel()
            {
                IsSaveInfo = true,
                IsSaveWriteConfig = true,
                IsSaveReadConfig = true
            };
            var json = JsonSerializer.Serialize(model, _jsonOptions);
            File.WriteAllText(_settingsFilePath, json);
        }
    }

    private void CheckLogFile()
    {
        if (!Directory.Exists(_logDirectory))
            Directory.CreateDirectory(_logDirectory);
        if (!File.Exists(_logFilePath))
            File.WriteAllText(_logFilePath, "[]");
    }

    private LogSettingsModel LoadSettingsSync()
    {
        CheckSettingsFile();
        var json = File.ReadAllText(_settingsFilePath);

        if (string.IsNullOrWhiteSpace(json))
            return new LogSettingsModel();

        return JsonSerializer.Deserialize<LogSettingsModel>(json, _jsonOptions)
               ?? new LogSettingsModel();
    }

    /// <summary>
    /// Callers must already hold _semaphore. It is the unlocked core shared by SaveMessage and
    /// GetMessages.
    /// </summary>
    private async Task<List<LogMessageModel>> GetMessagesAsync()
    {
        var result = new List<LogMessageModel>();

        CheckLogFile();
        var json = await File.ReadAllTextAsync(_logFilePath);

        if (!string.IsNullOrWhiteSpace(json))
            result = JsonSerializer.Deserialize<List<LogMessageModel>>(json, _jsonOptions) ?? [];
        return result;
    }
}
