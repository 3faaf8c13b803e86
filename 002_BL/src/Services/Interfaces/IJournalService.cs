/*
 * Device journal messages with filtering and monitoring: filters by text, date range and info,
 * status or malfunction category, per-category counts, and loading from file or context.
 * BeginMonitoring and EndMonitoring bracket a mode in which IsMonitoringRequest yields an offset
 * and a message count for a given JournalModel.
 */
using BL.ViewModels;
using DAL.Models.Journal;

namespace BL.Services.Interfaces;

public interface IJournalService
{
    string FilterByText { get; set; }

    DateTime? FilterByStartDate { get; set; }

    DateTime? FilterByEndDate { get; set; }

    bool IsShowInfo { get; set; }

    bool IsShowStatus { get; set; }

    bool IsShowMalf { get; set; }

    int InfoCount { get; }

    int MalfCount { get; }

    int UnknownCount { get; }

    int StatusChangeCount { get; }

    bool IsMonitoringMode { get; }

    Action MonitoringRefreshRequest { get; set; }

    List<JournalMessageViewModel> Messages { get; set; }

    void LoadFromContext();
    void LoadFormFile(List<JournalMessageViewModel> messages);
    void Clear();
    void BeginMonitoring(JournalModel info);
    void EndMonitoring();
    bool IsMonitoringRequest(JournalModel info, out int offset, out int numOfMessages);
    List<JournalMessageViewModel> GetFilteredMessages();
}
