/*
 * Common contract for connection drivers: open state, password, error and close-request callbacks,
 * a SemaphoreSlim, and the remote service and driver in use. Start is synchronous, while Stop is
 * asynchronous.
 */
using Remote.Drivers.Interfaces;
using Remote.Services.Interfaces;

namespace BL.Services.Interfaces;

public interface IDriverService
{
    bool IsConnectionOpen { get; set; }
    string Password { get; set; }

    Action<string> CriticalErrorEvent { get; set; }
    Action<string> GeneralErrorEvent { get; set; }
    Action CloseConnectionRequest { get; set; }
    SemaphoreSlim Semaphore { get; }

    IRemoteService RemoteService { get; }
    IRemoteDriver RemoteDriver { get; }

    bool Start();
    Task<bool> Stop();
}
