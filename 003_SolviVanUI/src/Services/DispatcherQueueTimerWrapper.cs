/*
 * Adapts a DispatcherQueueTimer to IDispatcherTimer. The constructor hooks the timer's Tick once,
 * and every tick is re-raised to this wrapper's own subscribers with the wrapper as sender and
 * empty event args.
 */
using Microsoft.UI.Dispatching;

namespace SolviVan.UI.Services;

/// <summary>
/// Wrapper around DispatcherQueueTimer that implements IDispatcherTimer.
/// </summary>
public sealed class DispatcherQueueTimerWrapper : IDispatcherTimer
{
    private readonly DispatcherQueueTimer _timer;
    /// <summary>
    /// Handlers are kept here instead of on the timer, so they receive the wrapper, not the
    /// underlying timer, as sender.
    /// </summary>
    private EventHandler? _tick;

    public DispatcherQueueTimerWrapper(DispatcherQueueTimer timer)
    {
        _timer = timer ?? throw new ArgumentNullException(nameof(timer));
        _timer.Tick += OnTimerTick;
    }

    public event EventHandler? Tick
    {
        add => _tick += value;
        remove => _tick -= value;
    }

    public TimeSpan Interval
    {
        get => _timer.Interval;
        set => _timer.Interval = value;
    }

    public bool IsEnabled => _timer.IsRunning;

    public void Start() => _timer.Start();

    public void Stop() => _timer.Stop();

    private void OnTimerTick(DispatcherQueueTimer sender, object args)
    {
        _tick?.Invoke(this, EventArgs.Empty);
    }
}
