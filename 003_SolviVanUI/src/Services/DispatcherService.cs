using Microsoft.UI.Dispatching;

namespace SolviVan.UI.Services;

/// <summary>
/// Service implementation for dispatching work to the UI thread.
/// Provides methods to execute actions on the UI thread synchronously or asynchronously.
/// </summary>
public sealed class DispatcherService : IDispatcherService
{
    private DispatcherQueue? _dispatcherQueue;

    /// <summary>
    /// Resolved lazily on first use and then cached, so the thread that first touches it fixes the
    /// queue. Throws when neither the current thread nor the main window has a queue.
    /// </summary>
    private DispatcherQueue Queue =>
        _dispatcherQueue ??=
            DispatcherQueue.GetForCurrentThread()
            ?? GalveVo.App.MainWindow?.DispatcherQueue
            ?? throw new InvalidOperationException("DispatcherQueue is not available.");

    /// <inheritdoc />
    public bool HasThreadAccess => Queue.HasThreadAccess;

    /// <summary>
    /// Initializes a new instance of the DispatcherService class.
    /// </summary>
    /// <param name="dispatcherQueue">The dispatcher queue to use. If null, will attempt to get the current thread's dispatcher queue or use the main window's dispatcher queue.</param>
    public DispatcherService(DispatcherQueue? dispatcherQueue = null)
    {
        _dispatcherQueue = dispatcherQueue;
    }

    /// <inheritdoc />
    public void ExecuteOnUIThread(Action action)
    {
        // Throws before any queueing, so a null action fails on the calling thread rather than
        // later on the UI thread.
        ArgumentNullException.ThrowIfNull(action);

        if (HasThreadAccess)
        {
            // Already on UI thread, execute immediately
            action();
        }
        else
        {
            // Queue the action to run on UI thread (fire-and-forget - no need to wait)
            Queue.TryEnqueue(() => action());
        }
    }

    /// <inheritdoc />
    public Task ExecuteOnUIThreadAsync(Action action)
    {
        ArgumentNullException.ThrowIfNull(action);

        if (HasThreadAccess)
        {
            // Already on UI thread, execute immediately and complete synchronously
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception ex)
            {
                // Exceptions become a faulted task, so the inline path reports failures the same
                // way as the queued path.
                return Task.FromException(ex);
            }
        }

        // Queue the action and wait for completion
        var taskCompletionSource = new TaskCompletionSource();
        // TryEnqueue's result is ignored; if the queue refuses the work, the returned task never
        // completes.
        Queue.TryEnqueue(
            () =>
            {
                try
                {
                    action();
                    taskCompletionSource.SetResult();
                }
                catch (Exception ex)
                {
                    // The queued work never throws into the dispatcher; failures travel only
                    // through the returned task.
                    taskCompletionSource.SetException(ex);
                }
            }
        );
        return taskCompletionSource.Task;
    }

    /// <inheritdoc />
    public Task<T> ExecuteOnUIThreadAsync<T>(Func<T> func)
    {
        ArgumentNullException.ThrowIfNull(func);

        if (HasThreadAccess)
        {
            // Already on UI thread, execute immediately and complete synchronously
            try
            {
                var result = func();
                return Task.FromResult(result);
            }
            catch (Exception ex)
            {
                return Task.FromException<T>(ex);
            }
        }

        // Queue the function and wait for completion
        var taskCompletionSource = new TaskCompletionSource<T>();
        // Same pattern as the action overload: the result or exception is handed to the task, and
        // a refused enqueue leaves it pending.
        Queue.TryEnqueue(() =>
        {
            try
            {
                var result = func();
                taskCompletionSource.SetResult(result);
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetException(ex);
            }
        });
        return taskCompletionSource.Task;
    }

    /// <inheritdoc />
    public Task ExecuteOnUIThreadAsync(Func<Task> asyncAction)
    {
        ArgumentNullException.ThrowIfNull(asyncAction);

        // Returns the caller's task directly, so a synchronous throw inside asyncAction propagates
        // here instead of being wrapped in a task.
        if (HasThreadAccess)
        {
            // Already on UI thread, execute immediately
            return asyncAction();
        }

        // Queue the async action and return a task that completes when the work is done
        var taskCompletionSource = new TaskCompletionSource();
        // The async lambda is awaited inside the queued callback, so the returned task completes
        // only after the whole async work finishes, not when its first await yields.
        Queue.TryEnqueue(async () =>
        {
            try
            {
                await asyncAction();
                taskCompletionSource.SetResult();
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetException(ex);
            }
        });
        return taskCompletionSource.Task;
    }

    /// <inheritdoc />
    public Task<T> ExecuteOnUIThreadAsync<T>(Func<Task<T>> asyncFunc)
    {
        ArgumentNullException.ThrowIfNull(asyncFunc);

        if (HasThreadAccess)
        {
            // Already on UI thread, execute immediately
            return asyncFunc();
        }

        // Queue the async function and return a task that completes with the result
        var taskCompletionSource = new TaskCompletionSource<T>();
        // A refused enqueue leaves this task unfinished for good.
        Queue.TryEnqueue(async () =>
        {
            try
            {
                var result = await asyncFunc();
                taskCompletionSource.SetResult(result);
            }
            catch (Exception ex)
            {
                taskCompletionSource.SetException(ex);
            }
        });
        return taskCompletionSource.Task;
    }

    /// <inheritdoc />
    public IDispatcherTimer CreateTimer()
    {
        // The timer belongs to the same cached queue, so its Tick handlers run on that queue's
        // thread.
        var timer = Queue.CreateTimer();
        return new DispatcherQueueTimerWrapper(timer);
    }
}
