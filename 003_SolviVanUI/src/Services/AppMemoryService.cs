using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Input;
using SolviVan.UI.ViewModels.Pages;
using GalveVo;

namespace SolviVan.UI.Services;

/// <summary>
/// Reduces the steady-state working set by observing how recently
/// the window received user interaction. Trimming only runs when
/// the app has actually been idle — never when the user is focused
/// on Melvotro.
/// </summary>
public sealed class AppMemoryService : IAppMemoryService, IDisposable
{
    // Seconds of idleness required before we consider the user gone.
    private const int IdleThresholdSeconds = 12;

    [DllImport("psapi.dll")]
    private static extern bool EmptyWorkingSet(IntPtr hProcess);

    private DateTime _lastInteraction = DateTime.UtcNow;
    private DispatcherTimer? _pollTimer;
    private bool _sweepInProgress;
    private bool _disposed;
    private Window? _window;

    /// <summary>
    /// Input handlers on interactionRoot are never removed; Dispose only detaches the window event
    /// and timer.
    /// </summary>
    public void AttachWindow(Window window, UIElement interactionRoot)
    {
        _window = window;

        // Every mouse, pen, touch, and keyboard event counts as activity.
        interactionRoot.AddHandler(UIElement.PointerMovedEvent,
            new PointerEventHandler(OnGlobalInput), handledEventsToo: true);
        interactionRoot.AddHandler(UIElement.PointerPressedEvent,
            new PointerEventHandler(OnGlobalInput), handledEventsToo: true);
        interactionRoot.AddHandler(UIElement.PointerWheelChangedEvent,
            new PointerEventHandler(OnGlobalInput), handledEventsToo: true);
        interactionRoot.AddHandler(UIElement.KeyDownEvent,
            new KeyEventHandler(OnGlobalInput), handledEventsToo: true);

        // Losing focus is the strongest possible "user is gone" signal.
        window.Activated += OnWindowActivated;

        // Cheap poll so that sliding away (no input events but still idle)
        // also triggers a sweep.
        _pollTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
        _pollTimer.Tick += OnPollTick;
        _pollTimer.Start();
    }

    private void OnWindowActivated(object s, WindowActivatedEventArgs e)
    {
        // Activation events can still arrive after disposal, so the handler checks before touching
        // state.
        if (_disposed) return;

        if (e.WindowActivationState == WindowActivationState.Deactivated)
        {
            // They just left: good moment to release.
            TriggerMemoryTrim();
        }
        else
        {
            ReportUserActivity();
        }
    }

    private void OnPollTick(object? s, object e)
    {
        if (_disposed) return;

        // The flag stays set after a trim and is cleared only by ReportUserActivity, so an idle
        // stretch yields one sweep rather than one every 3-second tick.
        if (_sweepInProgress) return;
        // With a 12-second threshold and a 3-second poll, a sweep starts between 12 and about 15
        // seconds after the last input.
        if ((DateTime.UtcNow - _lastInteraction).TotalSeconds < IdleThresholdSeconds) return;

        TriggerMemoryTrim();
    }

    private void OnGlobalInput(object? s, PointerRoutedEventArgs e) => ReportUserActivity();
    private void OnGlobalInput(object? s, KeyRoutedEventArgs e) => ReportUserActivity();

    /// <summary>
    /// Record interaction.  Resets the idle counter but does NOT
    /// cancel an in-progress sweep intentionally — sweeps are cheap
    /// (GC collect + EmptyWorkingSet) and the working set drops
    /// immediately on most systems.
    /// </summary>
    public void ReportUserActivity()
    {
        _lastInteraction = DateTime.UtcNow;
        // Clearing the flag re-arms trimming for the next idle period.
        _sweepInProgress = false;
    }

    public void TriggerMemoryTrim()
    {
        if (_disposed) return;
        if (_sweepInProgress) return;

        // Set before the busy check, so a skipped trim also blocks further polls until the next
        // user activity.
        _sweepInProgress = true;

        // Skip the trim while the cleaner is busy.
        try
        {
            var cleaner = App.GetService<CleanerViewModel>();
            if (cleaner?.IsBusy == true)
            {
                return;
            }
        }
        catch
        {
            return;
        }

        // The collections block, so they run off the interface thread to keep the window
        // responsive.
        _ = Task.Run(BackgroundTrim);
    }

    private void BackgroundTrim()
    {
        if (_disposed) return;

        try
        {
            // The second collection reclaims objects whose finalizers ran in between; the first
            // only queues them.
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive, blocking: true);
            GC.WaitForPendingFinalizers();
            GC.Collect(GC.MaxGeneration, GCCollectionMode.Aggressive, blocking: true);

            using var self = Process.GetCurrentProcess();
            // Runs after the collections so the pages freed by the GC are the ones released from
            // the working set.
            EmptyWorkingSet(self.Handle);
        }
        catch { }
    }

    public void Dispose()
    {
        if (_disposed) return;
        _disposed = true;

        // Unsubscribe from window event
        if (_window != null)
        {
            _window.Activated -= OnWindowActivated;
            _window = null;
        }

        // Stop and dispose the poll timer
        _pollTimer?.Stop();
        _pollTimer = null;
    }
}
