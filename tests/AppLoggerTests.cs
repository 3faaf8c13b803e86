/*
 * Runs one logger through its whole cycle. Messages get ids 1, 2 and 3 in order, with their
 * severity names, device MAC and file bytes. Settings saved to applogs/logsettings.json reach a
 * fresh logger instance. With info saving off, only the info message that carries file content is
 * kept. Clearing the log restarts ids at 1.
 */
using AppLogger.Models;
using AppLogger.Services;

namespace Tests;

public class AppLoggerTests
{
    [Fact]
    public async Task LogsMessagesWithRisingIdsAndKeepsSettings()
    {
        var logger = new ManagerAppLogger();
        await logger.UpdateSettings(new LogSettingsModel());
        await logger.ClearLogs();

        await logger.LogInfo("Подключено", "SN-1", "02:00:00:00:00:01", [1, 2, 3]);
        await logger.LogError("Ошибка записи", "SN-1");
        await logger.LogCriticalError("Обрыв связи");
        var messages = await logger.GetMessages();
        Assert.Equal([1, 2, 3], messages.Select(m => m.Id));
        Assert.Equal(["Уведомление", "Ошибка", "Критическая ошибка"], messages.Select(m => m.MessageType));
        Assert.Equal("02:00:00:00:00:01", messages[0].DeviceMacAddress);
        Assert.Equal([1, 2, 3], messages[0].ConfigurationFile);

        await logger.UpdateSettings(new LogSettingsModel { IsSaveInfo = false, IsSaveReadConfig = false });
        // A new instance reads the saved settings, so they outlive the logger that wrote them.
        Assert.False((await new ManagerAppLogger().GetSettings()).IsSaveInfo);
        Assert.Contains("\"IsSaveInfo\": false", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "applogs", "logsettings.json")));
        await logger.LogInfo("не сохраняется");
        await logger.LogInfo("сохраняется с файлом", fileContent: [9]);
        Assert.Equal("сохраняется с файлом", (await logger.GetMessages()).Last().Message);
        Assert.Equal(4, (await logger.GetMessages()).Count);

        await logger.ClearLogs();
        Assert.Empty(await logger.GetMessages());
        await logger.LogError("после очистки");
        Assert.Equal(1, (await logger.GetMessages()).Single().Id);
        // The settings stay in the file, so the defaults are written back for later runs.
        await logger.UpdateSettings(new LogSettingsModel());
    }
}
