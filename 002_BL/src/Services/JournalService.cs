/*
 * Holds the event journal as view models, taken from the device context or from a file. It keeps
 * per-type counters, filters messages by text, dates and type toggles, and tracks a monitoring
 * snapshot. The snapshot decides which new messages to request. Every way of replacing the message
 * list recomputes the counters.
 */
using BL.Mappings;
using BL.Services.Interfaces;
using BL.ViewModels;
using DAL.Enums;
using DAL.Contexts.Interfaces;
using DAL.Models.Journal;

namespace BL.Services;

public class JournalService(IDeviceContext context) : IJournalService
{
    private readonly IDeviceContext _context = context;
    /// <summary>
    /// Snapshot of the journal state taken at BeginMonitoring. It is updated by each
    /// IsMonitoringRequest call and is null when monitoring is off.
    /// </summary>
    private JournalModel? _monitoringInfo;
    
    public string? FilterByText { get; set; }
    public DateTime? FilterByStartDate { get; set; }
    public DateTime? FilterByEndDate { get; set; }
    public bool IsShowInfo { get; set; }
    public bool IsShowStatus { get; set; }
    public bool IsShowMalf { get; set; }
    
    public int InfoCount { get; private set; }
    public int MalfCount { get; private set; }
    public int UnknownCount { get; private set; }
    public int StatusChangeCount { get; private set; }
    
    public bool IsMonitoringMode { get; private set; }
    public Action? MonitoringRefreshRequest { get; set; }

    public List<JournalMessageViewModel> Messages { get; set; } = [];

    public void LoadFromContext()
    {
        Messages.Clear();
        for (var i = 0; i < _context.Journal.Messages.Count; i++)
        {
            // Ids are 1-based positions in the context list. The area count is passed so each
            // message can be mapped against the configured areas.
            Messages.Add(_context.Journal.Messages[i].ToViewModel(i + 1, _context.DeviceConfiguration.NumOfAreas));
        }

        UpdateCounters();
    }
    
    public void LoadFormFile(List<JournalMessageViewModel> messages)
    {
        // Replaces the list instance itself rather than copying the messages into it.
        Messages = messages;

        UpdateCounters();
    }

    public void Clear()
    {
        // Clears the context's messages first, so the reload that follows leaves an empty list and
        // all counters at zero.
        _context.Journal.Messages.Clear();
        LoadFromContext();
    }

    public void BeginMonitoring(JournalModel info)
    {
        _monitoringInfo = info;
        IsMonitoringMode = true;
    }
    
    public void EndMonitoring()
    {
        _monitoringInfo = null;
        IsMonitoringMode = false;
    }

    /// <summary>
    /// Returns true only when the device now reports more messages than the snapshot. For example,
    /// a snapshot of 10 and an incoming 13 give offset 10 and a count of 3.
    /// </summary>
    public bool IsMonitoringRequest(JournalModel info, out int offset, out int numOfMessages)
    {
        offset = 0;
        numOfMessages = 0;

        if (_monitoringInfo == null) // Мониторинг не запущен
        {
            return false;
        }
        
        var isUpdateRequired = false;
        
        if (info.NumOfMessages > _monitoringInfo.NumOfMessages) // Сообщений стало больше, чем до запроса
        {
            offset = (int)_monitoringInfo.NumOfMessages;
            numOfMessages = (int)(info.NumOfMessages - _monitoringInfo.NumOfMessages);
            isUpdateRequired = true;
        }
        
        // The snapshot is refreshed even when no update is needed, so a drop in the count only
        // moves the baseline.
        _monitoringInfo.NumOfMessages = info.NumOfMessages;
        _monitoringInfo.Tail = info.Tail;
        _monitoringInfo.Front = info.Front;

        return isUpdateRequired;
    }
    
    public List<JournalMessageViewModel> GetFilteredMessages()
    {
        // The text match ignores case, and both date bounds are inclusive. The toggles hide only
        // Information, ChangeStatus and Malfunction, so Unknown messages always pass. The result
        // is ordered newest first by Id.
        return Messages.Where(m => string.IsNullOrEmpty(FilterByText) || 
                                   m.Message.Contains(FilterByText, StringComparison.OrdinalIgnoreCase))
            .Where(m => !FilterByStartDate.HasValue || m.DateTime >= FilterByStartDate.Value)
            .Where(m => !FilterByEndDate.HasValue || m.DateTime <= FilterByEndDate.Value)
            .Where(m => IsShowInfo || m.MessageType != JournalMessageType.Information)
            .Where(m => IsShowStatus || m.MessageType != JournalMessageType.ChangeStatus)
            .Where(m => IsShowMalf || m.MessageType != JournalMessageType.Malfunction)
            .OrderByDescending(m => m.Id)
            .ToList();
    }

    private void UpdateCounters()
    {
        InfoCount = 0;
        MalfCount = 0;
        UnknownCount = 0;
        StatusChangeCount = 0;
        foreach (var message in Messages)
        {
            // Types outside these four cases add to no counter.
            switch (message.MessageType)
            {
                case JournalMessageType.Information:
                    InfoCount++;
                    break;
                case JournalMessageType.Malfunction:
                    MalfCount++;
                    break;
                case JournalMessageType.Unknown:
                    UnknownCount++;
                    break;
                case JournalMessageType.ChangeStatus:
                    StatusChangeCount++;
                    break;
            }
        }
    }
}
