using System.Threading;
using Microsoft.UI.Xaml;
using SolviVan.Contracts.Ipc;

namespace SolviVan.UI.Utils;

/// <summary>
/// Start-up plumbing shared with the launcher: the per-user single-instance mutex and the named
/// event an external splash screen waits on.
/// </summary>
public static class AppBootstrap
{
    private static string SingleInstanceMutexName => IpcUserScope.ScopeName(IpcTopology.MainProcessName + ".SingleInstance");
    private static string ExternalSplashEventName => IpcUserScope.ScopeName(IpcTopology.MainProcessName + ".Splash");

    /// <summary>True when this process now owns the mutex, i.e. it is the first instance.</summary>
    public static bool TryAcquireSingleInstanceMutex(out Mutex? mutex)
    {
        mutex = new Mutex(true, SingleInstanceMutexName, out bool createdNew);
        return createdNew;
    }

    public static void ReleaseSingleInstanceMutex(ref Mutex? mutex, bool isOwner)
    {
        var held = Interlocked.Exchange(ref mutex, null);
        if (held is null) return;
        try
        {
            if (isOwner) held.ReleaseMutex();
        }
        catch (ApplicationException) { /* already released on this thread or by another */ }
        held.Dispose();
    }

    /// <summary>Opens the splash event if a launcher created one; wasOpen tells whether it did.</summary>
    public static EventWaitHandle? TryOpenExternalSplashEvent(out bool wasOpen)
    {
        try
        {
            wasOpen = EventWaitHandle.TryOpenExisting(ExternalSplashEventName, out var handle);
            return handle;
        }
        catch (PlatformNotSupportedException)
        {
            wasOpen = false;
            return null;
        }
    }

    /// <summary>Signals the launcher to close its splash and brings the window forward.</summary>
    public static void DismissExternalSplash(ref EventWaitHandle? splashEvent, bool wasOpen, Window? window = null)
    {
        var handle = Interlocked.Exchange(ref splashEvent, null);
        if (handle is null) return;
        if (wasOpen) handle.Set();
        handle.Dispose();
        window?.Activate();
    }
}
